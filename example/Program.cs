// Does the host's part. Usage: Example.exe COMPANYNAME USERNAME BRANCHCODE [KEY=VALUE ...]
using Netsis.Common.Enum;
using Netsis.Common.Interface;
using Netsis.Common.Models;
using Netsis.CustumDllTask;
using System;

class Program
{
    static int Main(string[] args)
    {
        ICustomTaskExecuter task = new CustomTask();
        foreach (TaskParam aTaskParam in task.TaskParamList)
        {
            Console.WriteLine(aTaskParam.KEY + " (" + aTaskParam.VALUETYPE + "): " + aTaskParam.VALUE);
        }
        // The first three arguments are company, user and branch; each argument after them
        // overrides one parameter, for example Text=merhaba.
        for (int i = 3; i < args.Length; i++)
        {
            // Splitting at the first '=' only lets a value hold '='. An argument with no '=' gives
            // one part, so pair[1] throws, and a key not in the list makes Find return null.
            string[] pair = args[i].Split(new char[] { '=' }, 2);
            task.TaskParamList.Find(p => p.KEY == pair[0]).VALUE = pair[1];
        }

        TaskSettings settings = new TaskSettings();
        settings.NETSISSESSION = new NetsisSession() { COMPANYNAME = args[0], USERNAME = args[1], BRANCHCODE = int.Parse(args[2]) };
        settings.PARAMS = task.TaskParamList;
        ITaskExecuteResult result = task.Run(settings);
        Console.WriteLine("Status: " + result.Status + " " + result.Msg);
        // The exit code is 0 on success and 1 on any other status.
        return result.Status == CodeExecuteStatus.EXECUTE_SUCCESS ? 0 : 1;
    }
}
