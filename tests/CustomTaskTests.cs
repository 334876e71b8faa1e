/*
 * Checks a CustomTask through ICustomTaskExecuter in three ways: the parameters a new task offers,
 * a run against a SQLite company file built from company.sql, and runs that fail. Each run goes
 * through Run, which clears the three fixed output files and then hands the task its own
 * TaskParamList with user ali and branch 3. The assertions read those files back, so the tests
 * share those paths and the working directory.
 */
using Mono.Data.Sqlite;
using Netsis.Common.Enum;
using Netsis.Common.Interface;
using Netsis.Common.Models;
using Netsis.CustumDllTask;
using System;
using System.IO;
using System.Linq;
using Xunit;

public class CustomTaskTests
{
    const string LogFile = "C:\\temp\\CustomTaskLog.txt";
    const string ParamFile = "C:\\temp\\CustomTaskParameter.txt";
    const string ErrorFile = "C:\\temp\\CustomTask_ErrorLog.txt";

    static ITaskExecuteResult Run(ICustomTaskExecuter task, string company)
    {
        // Clearing the files first keeps one left by an earlier run from passing an assertion.
        foreach (string f in new[] { LogFile, ParamFile, ErrorFile }) File.Delete(f);
        TaskSettings settings = new TaskSettings();
        settings.NETSISSESSION = new NetsisSession() { USERNAME = "ali", COMPANYNAME = company, BRANCHCODE = 3 };
        settings.PARAMS = task.TaskParamList;
        return task.Run(settings);
    }

    [Fact]
    public void NewTaskListsItsOptionsWithDefaults()
    {
        ICustomTaskExecuter task = new CustomTask();
        // The later indexes 0, 1 and 4 rely on this order.
        Assert.Equal(new[] { "Tarih", "Text", "Integer", "Boolean", "Secenekler" }, task.TaskParamList.Select(p => p.KEY));
        Assert.Equal(DateTime.Today.ToShortDateString(), task.TaskParamList[0].VALUE);
        TaskParam secenekler = task.TaskParamList[4];
        Assert.Equal(new[] { "0", "1", "2" }, secenekler.DEFFAULTVALUELIST.Select(v => v.VALUE));
        Assert.Equal("1", secenekler.VALUE);
    }

    [Fact]
    public void RunLogsTheFiveNewestInvoicesAndTheParameters()
    {
        File.Delete("TESTCO.db");
        using (SqliteConnection db = new SqliteConnection("Data Source=TESTCO.db"))
        {
            db.Open();
            // Six invoices are inserted in mixed order; sorted newest first and cut to five, they
            // give F6 to F2, leaving out F1, the oldest.
            new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "company.sql"))
                + "INSERT INTO TBLFATUIRS VALUES ('F3','2026-03-01'),('F1','2026-01-01'),('F6','2026-06-01'),"
                + "('F2','2026-02-01'),('F5','2026-05-01'),('F4','2026-04-01');"
                + "INSERT INTO TBLURMPAR VALUES ('2026-05-01');", db).ExecuteNonQuery();
        }
        ICustomTaskExecuter task = new CustomTask();
        // The trailing quote must come back unchanged in the parameter file, and the run must
        // still succeed.
        task.TaskParamList[0].VALUE = "2026-01-01'";
        task.TaskParamList[1].VALUE = "merhaba";

        ITaskExecuteResult result = Run(task, "TESTCO");

        Assert.Null(result.ExecuterEx);
        Assert.Equal(CodeExecuteStatus.EXECUTE_SUCCESS, result.Status);
        string log = File.ReadAllText(LogFile);
        Assert.Contains("UserName: ali\nŞirket: TESTCO\nŞube: 3\n", log.Replace("\r", ""));
        // Substring(10) strips the ten characters of "Belge No: ".
        Assert.Equal(new[] { "F6", "F5", "F4", "F3", "F2" },
            log.Split('\n').Where(l => l.StartsWith("Belge No: ")).Select(l => l.Substring(10).Trim()));
        string parameters = File.ReadAllText(ParamFile);
        // Integer and Boolean were never set, so they print empty, and Secenekler keeps its
        // default of 1.
        Assert.Contains("Tarih : 2026-01-01'\nText Parametre : merhaba\nInteger Parametre : \nBoolean Parametre : \nSecenekler : 1", parameters.Replace("\r", ""));
    }

    [Fact]
    public void RunForAnUnknownCompanyReportsTheError()
    {
        // No NOSUCHCO.db exists, so opening the company fails.
        ITaskExecuteResult result = Run(new CustomTask(), "NOSUCHCO");

        Assert.Equal(CodeExecuteStatus.EXECUTE_ERROR, result.Status);
        Assert.Equal("Görev hata ile sonlandı", result.Msg);
        Assert.NotNull(result.ExecuterEx);
        Assert.Equal(result.ExecuterEx.Message, File.ReadAllText(ErrorFile));
        Assert.False(File.Exists(LogFile));

        // No folder for the error file: Run still returns the error.
        string home = Environment.CurrentDirectory;
        // Deleting the new folder through its parent leaves the working directory pointing at a
        // folder that no longer exists.
        Environment.CurrentDirectory = Directory.CreateDirectory("gone").FullName;
        Directory.Delete("../gone");
        result = new CustomTask().Run(new TaskSettings());
        // The directory is restored before asserting, so a failed assertion cannot leave later
        // tests in the deleted folder.
        Environment.CurrentDirectory = home;
        Assert.Equal(CodeExecuteStatus.EXECUTE_ERROR, result.Status);
    }
}
