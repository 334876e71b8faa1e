/*
 * Defines a custom task that publishes a fixed set of input parameters and, when run, opens a
 * company session, reads recent invoice numbers, runs an update filtered by the Tarih parameter,
 * and writes text logs. The constructor fills TaskParamList through PrepareOptions; Run reads
 * values back from pTaskSettings.PARAMS by KEY, so those keys must match. Any exception becomes an
 * error result, and the finally block releases the COM objects.
 */
using Netsis.Common.Enum;
using Netsis.Common.Interface;
using Netsis.Common.Models;
using NetOpenX50;
using System;
using System.Collections.Generic;
using System.IO;

namespace Netsis.CustumDllTask
{
    public class CustomTask : ICustomTaskExecuter
    {
        /// <summary>
        /// Starts empty and is filled only by the constructor, so a new instance holds five
        /// entries.
        /// </summary>
        public List<TaskParam> TaskParamList { get; set; }

        public CustomTask()
        {
            TaskParamList = new List<TaskParam>();
            PrepareOptions();
        }

        /// <summary>
        /// Keys are not checked for duplicates; a repeated key gives two entries, and Find in Run
        /// returns the first.
        /// </summary>
        private void AddParam(string Akey, string AValue, TaskParamValueType AvalueType = TaskParamValueType.NONE, string ADescription = "", Boolean aEnabled = true, List<DefaultParamValue> PDefaultValues = null)
        {
            TaskParam aTaskParam = new TaskParam();
            aTaskParam.KEY = Akey;
            aTaskParam.VALUE = AValue;
            aTaskParam.VALUETYPE = AvalueType;
            aTaskParam.DESCRIPTION = ADescription;
            aTaskParam.ENABLED = aEnabled;
            aTaskParam.DEFFAULTVALUELIST = PDefaultValues;

            TaskParamList.Add(aTaskParam);
        }
        private void PrepareOptions()
        {
            // Default is today's date in the current culture's short format, and Run later splices
            // this text into SQL.
            this.AddParam("Tarih", DateTime.Today.ToShortDateString(), TaskParamValueType.DATE, "Tarih", true, null);
            this.AddParam("Text", "", TaskParamValueType.STRING, "Text Parametre", true, null);
            this.AddParam("Integer", "", TaskParamValueType.INTEGER, "Integer Parametre", true, null);
            this.AddParam("Boolean", "", TaskParamValueType.BOOLEAN, "Boolean Parametre", true, null);

            List<DefaultParamValue> DefaultParamValues = new List<DefaultParamValue>();
            DefaultParamValues.Add(new DefaultParamValue() { VALUE = "0", DESCRIPTION = "Secenek 1" });
            DefaultParamValues.Add(new DefaultParamValue() { VALUE = "1", DESCRIPTION = "Secenek 2" });
            DefaultParamValues.Add(new DefaultParamValue() { VALUE = "2", DESCRIPTION = "Secenek 3" });
            // Initial value "1" matches the second option listed.
            this.AddParam("Secenekler", "1", TaskParamValueType.INTEGER, "Secenekler", true, DefaultParamValues);
        }

        public ITaskExecuteResult Run(ITaskSettings pTaskSettings)
        {
            Kernel aKernel = null;
            Sirket aSirket = null;
            NetRS qry = null;
            string Query = "";

            TaskExecuteResult result = new TaskExecuteResult();

            try
            {
                
                string txlog = "Test Başlangıç" + Environment.NewLine;
                txlog += "UserName: " + pTaskSettings.NETSISSESSION.USERNAME.ToString() + Environment.NewLine;
                txlog += "Şirket: " + pTaskSettings.NETSISSESSION.COMPANYNAME.ToString() + Environment.NewLine;
                txlog += "Şube: " + pTaskSettings.NETSISSESSION.BRANCHCODE.ToString() + Environment.NewLine;
                // The company session and the query object are both created from this Kernel, so
                // it must come first.
                aKernel = new Kernel();
                aSirket = aKernel.yeniSirket(pTaskSettings.NETSISSESSION.DBTYPE,
                                             pTaskSettings.NETSISSESSION.COMPANYNAME,
                                             pTaskSettings.NETSISSESSION.DBUSERNAME,
                                             pTaskSettings.NETSISSESSION.DBUSERPASSWORD,
                                             pTaskSettings.NETSISSESSION.USERNAME,
                                             "net1",
                                             pTaskSettings.NETSISSESSION.BRANCHCODE);


                aSirket.StokHareketKontrol("", "");
                Query = @"SELECT TOP 5 FATIRS_NO FROM TBLFATUIRS ORDER BY TARIH DESC";
                qry = aKernel.yeniNetRS(aSirket);
                // The loop reads FATIRS_NO from each row and advances with SonrakiK until EOF, so
                // at most five lines join the log.
                qry.Ac(Query);

                while (qry.EOF == false)
                {
                    txlog += "Belge No: " + qry.FieldByName("FATIRS_NO").AsString + Environment.NewLine;
                    qry.SonrakiK();
                }


                // Find returns null when no parameter has key Tarih, and reading VALUE then throws
                // into the catch block.
                string Tarih = pTaskSettings.PARAMS.Find(p => p.KEY == "Tarih").VALUE;
                // Doubling single quotes keeps the text inside the SQL literal, e.g. O'X becomes
                // O''X; null becomes an empty string.
                Tarih = (Tarih ?? "").Replace("'", "''");

                // Each matching row's KAYITTARIHI is assigned to itself, so stored values stay the
                // same.
                Query = "UPDATE TBLURMPAR SET KAYITTARIHI = KAYITTARIHI WHERE KAYITTARIHI > '" + Tarih + "'";
                qry.Calistir(Query);

                txlog += "Test Sonu" + Environment.NewLine;






                // Written only after both queries succeed; on an error this log is not saved.
                File.WriteAllText("C:\\temp\\CustomTaskLog.txt", txlog);

                string txParam = "Parametreler : " + Environment.NewLine;
                foreach (TaskParam aTaskParam in pTaskSettings.PARAMS)
                {
                    txParam += aTaskParam.DESCRIPTION + " : " + aTaskParam.VALUE + Environment.NewLine;
                }

                File.WriteAllText("C:\\temp\\CustomTaskParameter.txt", txParam);






                return result;

            }
            catch (Exception exp)
            {
                result.ExecuterEx = exp;
                result.Status = CodeExecuteStatus.EXECUTE_ERROR;
                result.Msg = "Görev hata ile sonlandı";


                // An IOException while saving the error text is ignored so the error result is
                // still returned.
                try
                {
                    File.WriteAllText("C:\\temp\\CustomTask_ErrorLog.txt", exp.Message);
                }
                catch (IOException)
                {
                }


                return result;
            }
            finally
            {
                // Objects are released in reverse order of creation; each null check covers a
                // failure before that object existed.
                if (qry != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(qry);

                if (aSirket != null)
                {
                    aSirket.LogOff();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(aSirket);
                }
                if (aKernel != null)
                {
                    aKernel.FreeNetsisLibrary();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(aKernel);
                }

            }
        }
    }
}
