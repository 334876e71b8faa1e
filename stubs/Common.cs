// Stand-in for the host's common types (enums, interfaces, models): only the members that the task uses.
using Netsis.Common.Enum;
using Netsis.Common.Interface;
using Netsis.Common.Models;
using System;
using System.Collections.Generic;

namespace Netsis.Common.Enum
{
    public enum TaskParamValueType { NONE, DATE, STRING, INTEGER, BOOLEAN }

    public enum CodeExecuteStatus { EXECUTE_SUCCESS, EXECUTE_ERROR }
}

namespace Netsis.Common.Interface
{
    public interface ICustomTaskExecuter
    {
        List<TaskParam> TaskParamList { get; set; }
        ITaskExecuteResult Run(ITaskSettings pTaskSettings);
    }

    public interface ITaskSettings
    {
        NetsisSession NETSISSESSION { get; }
        List<TaskParam> PARAMS { get; }
    }

    public interface ITaskExecuteResult
    {
        CodeExecuteStatus Status { get; }
        string Msg { get; }
        Exception ExecuterEx { get; }
    }
}

namespace Netsis.Common.Models
{
    public class DefaultParamValue
    {
        public string VALUE { get; set; }
        public string DESCRIPTION { get; set; }
    }

    public class TaskParam
    {
        public string KEY { get; set; }
        public string VALUE { get; set; }
        public TaskParamValueType VALUETYPE { get; set; }
        public string DESCRIPTION { get; set; }
        public bool ENABLED { get; set; }
        public List<DefaultParamValue> DEFFAULTVALUELIST { get; set; }
    }

    public class TaskExecuteResult : ITaskExecuteResult
    {
        public CodeExecuteStatus Status { get; set; }
        public string Msg { get; set; }
        public Exception ExecuterEx { get; set; }
    }

    public class NetsisSession
    {
        public string USERNAME { get; set; }
        public string COMPANYNAME { get; set; }
        public int BRANCHCODE { get; set; }
        public string DBTYPE { get; set; }
        public string DBUSERNAME { get; set; }
        public string DBUSERPASSWORD { get; set; }
    }

    public class TaskSettings : ITaskSettings
    {
        public NetsisSession NETSISSESSION { get; set; }
        public List<TaskParam> PARAMS { get; set; }
    }
}
