// Replacement for the StruMIS data access library that cannot be had: reads mark status rows
// from the MarkStatus table (schema in MarkStatus.sql) of a MySQL/MariaDB database, directly or
// through the web-service stand-in (stubs/StruMISWebService).

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using MySqlConnector;

namespace ACELibrary.ContractManagement.Detailed
{
    /// <summary>
    /// Mark status access for one user and one connection. The connection is the SQL connection
    /// string when Shared.UseWebServices is 0, else the web service's address.
    /// </summary>
    public class ContractMark
    {
        private readonly string mConnection;

        /// <summary>
        /// The user name is not needed for SQL access and is not kept.
        /// </summary>
        public ContractMark(string user, string connection)
        {
            this.mConnection = connection;
        }

        /// <summary>
        /// Returns one table holding every MarkStatus row of the contract and entity type
        /// (2 = assemblies, 3 = parts) whose GUID is listed in guidXml
        /// (&lt;DataSet&gt;&lt;Item&gt;&lt;GUID&gt;..&lt;/GUID&gt;&lt;/Item&gt;..&lt;/DataSet&gt;).
        /// With no GUIDs the table is empty but still has the columns.
        /// </summary>
        public DataSet GetMarkStatusForTekla(string contract, byte entityType, string guidXml)
        {
            if (Shared.UseWebServices != 0)
            {
                return GetMarkStatusFromWebService(contract, entityType, guidXml);
            }

            List<string> guids = ParseGuids(guidXml);

            using (MySqlConnection connection = new MySqlConnection(SqlConnectionString(this.mConnection)))
            using (MySqlCommand command = connection.CreateCommand())
            {
                StringBuilder sql = new StringBuilder("SELECT * FROM MarkStatus WHERE Contract = @contract AND EntityType = @entityType AND ");
                command.Parameters.AddWithValue("@contract", contract);
                command.Parameters.AddWithValue("@entityType", entityType);

                if (guids.Count == 0)
                {
                    sql.Append("1=0");
                }
                else
                {
                    sql.Append("GUID IN (");
                    for (int i = 0; i < guids.Count; i++)
                    {
                        string name = "@g" + i;
                        if (i > 0)
                        {
                            sql.Append(", ");
                        }
                        sql.Append(name);
                        command.Parameters.AddWithValue(name, guids[i]);
                    }
                    sql.Append(")");
                }

                command.CommandText = sql.ToString();
                connection.Open();

                DataSet dataSet = new DataSet();
                DataTable table = new DataTable("MarkStatus");
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    table.Load(reader);
                }
                dataSet.Tables.Add(table);
                return dataSet;
            }
        }

        /// <summary>
        /// Posts the GUID XML to the web service, with the contract and entity type in the query,
        /// and reads the DataSet (XML with its schema) that it answers.
        /// </summary>
        private DataSet GetMarkStatusFromWebService(string contract, byte entityType, string guidXml)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Proxy = null;
                if (Shared.UseProxy)
                {
                    WebProxy proxy = new WebProxy(Shared.ProxyServer);
                    proxy.Credentials = new NetworkCredential(Shared.ProxyUsername, Shared.ProxyPassword, Shared.ProxyDomain);
                    client.Proxy = proxy;
                }

                string address = this.mConnection + "?contract=" + Uri.EscapeDataString(contract) + "&entityType=" + entityType;
                string answer = client.UploadString(address, guidXml ?? string.Empty);

                DataSet dataSet = new DataSet();
                dataSet.ReadXml(new StringReader(answer), XmlReadMode.ReadSchema);
                return dataSet;
            }
        }

        /// <summary>
        /// Integrated Security stands for the operating system's login: the keyword is dropped and
        /// the current OS user logs in with no password (MariaDB's unix_socket login, with the
        /// server's socket file as Data Source).
        /// </summary>
        private static string SqlConnectionString(string connection)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connection;
            if (builder.Remove("Integrated Security"))
            {
                builder["User ID"] = Environment.UserName;
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// The text of every GUID element in the XML, in document order, blanks skipped.
        /// </summary>
        private static List<string> ParseGuids(string guidXml)
        {
            List<string> guids = new List<string>();
            if (string.IsNullOrEmpty(guidXml))
            {
                return guids;
            }

            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(guidXml);
            foreach (XmlNode node in document.GetElementsByTagName("GUID"))
            {
                string guid = node.InnerText.Trim();
                if (guid.Length > 0)
                {
                    guids.Add(guid);
                }
            }
            return guids;
        }
    }
}
