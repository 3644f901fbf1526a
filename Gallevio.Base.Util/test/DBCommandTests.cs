/*
 * Checks DBCommandBLL, which stores SQL Server and Oracle command objects with BinaryFormatter in
 * a file or stream. It also checks the models' GetDbParameter, which turns their parallel name,
 * value and type arrays into provider parameters. Serialize adds commands and Deserialize returns
 * them newest first. A store made without a path must refuse the overloads that take no stream,
 * and a stream holding any other serialized type must be refused with SerializationException.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Gallevio.Base.Util.DBCommand;
using Xunit;

namespace Gallevio.Base.Util.Tests
{
    public class DBCommandTests
    {
        static SqlCommandMOD Sql()
        {
            // The constructor argument sizes the three parameter arrays, and index i of each array
            // describes the same parameter.
            var m = new SqlCommandMOD(2) { SQL = "UPDATE T SET A=@a WHERE B=@b" };
            m.ParameterName[0] = "@a"; m.ParameterValue[0] = "x"; m.ParameterType[0] = SqlDbType.NVarChar;
            m.ParameterName[1] = "@b"; m.ParameterValue[1] = 7; m.ParameterType[1] = SqlDbType.Int;
            return m;
        }

        static OracleCommandMOD Ora()
        {
            var m = new OracleCommandMOD(1) { SQL = "DELETE FROM T WHERE ID=:id" };
            m.ParameterName[0] = ":id"; m.ParameterValue[0] = 3; m.ParameterType[0] = OracleType.Int32;
            return m;
        }

        [Fact]
        public void FileKeepsCommandsNewestFirst()
        {
            string file = Path.Combine(Path.GetTempPath(), "dbc" + Guid.NewGuid().ToString("N"));
            try
            {
                // Each write uses a new DBCommandBLL on the same file, so the order must come from
                // the file and not from state kept in one instance.
                new DBCommandBLL(file).Serialize(Sql());
                new DBCommandBLL(file).Serialize(Ora());
                var list = new DBCommandBLL(file).Deserialize();
                Assert.Equal(2, list.Count);
                // The Oracle command was written last and comes back first.
                var o = Assert.IsType<OracleCommandMOD>(list[0]);
                Assert.Equal(new[] { OracleType.Int32 }, o.ParameterType);
                var s = Assert.IsType<SqlCommandMOD>(list[1]);
                Assert.Equal(Sql().SQL, s.SQL);
                Assert.Equal(new[] { "@a", "@b" }, s.ParameterName);
                Assert.Equal(new object[] { "x", 7 }, s.ParameterValue);
                Assert.Equal(new[] { SqlDbType.NVarChar, SqlDbType.Int }, s.ParameterType);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void StreamRoundTripAndNoFileWithoutPath()
        {
            var bll = new DBCommandBLL();
            var ms = new MemoryStream();
            bll.Serialize(Ora(), ms);
            bll.Serialize(Sql(), ms);
            // The stream must be rewound before it is read back.
            ms.Position = 0;
            Assert.Equal(new[] { typeof(SqlCommandMOD), typeof(OracleCommandMOD) }, bll.Deserialize(ms).Select(m => m.GetType()));
            // A DBCommandBLL made without a path has no file to use, so the overloads without a
            // stream must throw.
            Assert.ThrowsAny<Exception>(() => bll.Serialize(Sql()));
            Assert.ThrowsAny<Exception>(() => bll.Deserialize());
        }

        /// <summary>
        /// A serializable type that is not a command model, used here and by FileCommandTests to
        /// check that foreign data is refused.
        /// </summary>
        [Serializable]
        public class NotACommand
        {
            public string Text = "not a command";
        }

        [Fact]
        public void NewStoreIsEmpty_OtherTypesRefused()
        {
            string file = Path.Combine(Path.GetTempPath(), "dbc" + Guid.NewGuid().ToString("N"));
            try
            {
                // Reading a file that was never written gives an empty list, not an error.
                Assert.Empty(new DBCommandBLL(file).Deserialize());
                var ms = new MemoryStream();
                new BinaryFormatter().Serialize(ms, new NotACommand());
                ms.Position = 0;
                Assert.Throws<SerializationException>(() => new DBCommandBLL().Deserialize(ms));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void SqlParametersTyped()
        {
            // Parameters come back in array order, with name, type and value taken from the same
            // index.
            var p = Sql().GetDbParameter().Cast<SqlParameter>().ToArray();
            Assert.Equal(new[] { "@a", "@b" }, p.Select(x => x.ParameterName));
            Assert.Equal(new[] { SqlDbType.NVarChar, SqlDbType.Int }, p.Select(x => x.SqlDbType).ToArray());
            Assert.Equal(new object[] { "x", 7 }, p.Select(x => x.Value));
        }

        [Fact]
        public void OracleParametersTyped()
        {
            var p = Assert.IsType<OracleParameter>(Assert.Single(Ora().GetDbParameter()));
            Assert.Equal(":id", p.ParameterName);
            Assert.Equal(OracleType.Int32, p.OracleType);
            Assert.Equal(3, p.Value);
        }
    }
}
