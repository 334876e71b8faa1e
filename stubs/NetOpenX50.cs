// Stand-in for the host's COM kernel: a company is the SQLite file <COMPANYNAME>.db in the working directory.
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace NetOpenX50
{
    // Makes the kernel's objects COM objects, which Marshal.ReleaseComObject takes.
    [ComImport, Guid("5D0C1A38-3E0B-4F6B-9B52-7F2B8C1E4A10")]
    public class ComObject
    {
    }

    static class Com
    {
        delegate void Ctor(IntPtr self);

        static readonly Ctor NoOp = self => { };

        [DllImport("__Internal")]
        static extern void mono_add_internal_call(string name, Delegate method);

        static Com()
        {
            mono_add_internal_call("NetOpenX50.ComObject::.ctor", NoOp);
        }

        internal static IntPtr Create(IntPtr outer)
        {
            return Marshal.GetIUnknownForObject(new object());
        }
    }

    public class Kernel : ComObject
    {
        static Kernel()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(Com.Create);
        }

        // Sign-in is the host's: no password is checked.
        public Sirket yeniSirket(string dbTipi, string sirketAdi, string dbKullanici, string dbSifre, string kullanici, string sifre, int sube)
        {
            SqliteConnection baglanti = new SqliteConnection("Data Source=" + sirketAdi + ".db;FailIfMissing=True");
            baglanti.Open();
            return new Sirket(baglanti);
        }

        public NetRS yeniNetRS(Sirket sirket)
        {
            return new NetRS(sirket.Baglanti);
        }

        public void FreeNetsisLibrary()
        {
        }
    }

    public class Sirket : ComObject
    {
        static Sirket()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(Com.Create);
        }

        public Sirket(SqliteConnection baglanti)
        {
            Baglanti = baglanti;
        }

        public SqliteConnection Baglanti { get; private set; }

        // The host's stock check: nothing to check here.
        public void StokHareketKontrol(string a, string b)
        {
        }

        public void LogOff()
        {
            Baglanti.Close();
        }
    }

    public class NetRS : ComObject
    {
        static NetRS()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(Com.Create);
        }

        private SqliteConnection baglanti;
        private DataTable tablo = new DataTable();
        private int satir;

        public NetRS(SqliteConnection baglanti)
        {
            this.baglanti = baglanti;
        }

        public bool EOF => satir >= tablo.Rows.Count;

        // Stands on the first row. SQLite has no TOP: "SELECT TOP n rest" runs as "SELECT rest LIMIT n".
        public void Ac(string sql)
        {
            sql = Regex.Replace(sql, @"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", "SELECT $2 LIMIT $1", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            tablo = new DataTable();
            using (SqliteCommand komut = new SqliteCommand(sql, baglanti))
            {
                tablo.Load(komut.ExecuteReader());
            }
            satir = 0;
        }

        public NetRSField FieldByName(string ad)
        {
            return new NetRSField() { AsString = tablo.Rows[satir][ad].ToString() };
        }

        public void SonrakiK()
        {
            satir++;
        }

        public void Calistir(string sql)
        {
            using (SqliteCommand komut = new SqliteCommand(sql, baglanti))
            {
                komut.ExecuteNonQuery();
            }
        }
    }

    public class NetRSField
    {
        public string AsString { get; set; }
    }
}
