/*
 * Dumps every table of the database into XML byte blobs and appends one metadata item describing
 * the machine and installation. ExportDatabase first collects the table names, then reads each
 * table into one DataSet through its own SyvoRiaDbDataHelper, and serialises each table with its
 * schema as UTF-16 text. The logger and the customer-number source are filled by MEF composition,
 * so the class only works when the container builds it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Management;
using Quabetro.Infrastructure;
using Quabetro.Model.Contracts;
using Quabetro.Shared;
using Utility = Quabetro.Shared.Utility;


namespace Quabetro.Model.Data
{
    [Export(typeof(IDbExporter))]
    internal class DbExporter : IDbExporter
    {
        [Import]
        private ILogger _logger;
        [Import]
        private IGetCustomerNumber _getCustomerNumber;

        private const string MetadataName = "Metadata";


        public IEnumerable<DatabaseItem> ExportDatabase()
        {
            var tableNames = new List<string>();
            // This helper only gathers names and is disposed before any table is read, so the list
            // is complete before the loop starts.
            using (var dbHelper = new SyvoRiaDbDataHelper(@"SELECT name FROM sys.Tables where [type] = 'U'", CommandType.Text))
            {
                dbHelper.Execute(x => tableNames.Add(x.GetString(0)));
            }
            var colDataSet = new DataSet();
            foreach (var table in tableNames)
            {
                // The name is bracket-quoted with every ']' doubled, so a table called a]b is
                // queried as [a]]b].
                using (var dbHelper = new SyvoRiaDbDataHelper(string.Format("SELECT * FROM [{0}]", table.Replace("]", "]]")), CommandType.Text))
                {
                    colDataSet.Tables.Add(dbHelper.Execute(table));
                }
            }


            // An empty export throws only when DebugMode.Debug is true; otherwise an empty
            // database yields just the metadata item.
            if (DebugMode.Debug && colDataSet.Tables.Count == 0)
            {
                _logger.TraceError("No tables found when attempting data export.");
                throw new Exception("error loading dataset");
            }


            // Encoding.Unicode writes UTF-16 little-endian, so a reader must decode with the same
            // encoding; the metadata item is added after this list, so it is always last.
            var rtn = colDataSet.Tables.Cast<DataTable>()
                                       .Select(dt => new DatabaseItem(dt.TableName,
                                                                      Encoding.Unicode.GetBytes(ConvertToXml(dt))))
                                       .ToList();


            var videoInfo = Utility.GetVideoDeviceDriverInfo();
            // The eight fields are joined with commas in this fixed order, so readers split by
            // position; the timestamp uses the sortable "s" pattern in local time.
            rtn.Add(new DatabaseItem(MetadataName,
                                     Encoding.Unicode.GetBytes(string.Format("{0},{1},{2},{3},{4},{5},{6},{7}",
                                                                             Utility.UniqueMachineIdentifier(),
                                                                             Utility.GetVersion(),
                                                                             _getCustomerNumber.GetCustomerNumber(),
                                                                             DateTime.Now.ToString("s"),
                                                                             Utility.DeploymentInstanceId,
                                                                             videoInfo.Name,
                                                                             videoInfo.Version,
                                                                             HardwareSerialNumber()))));
            return rtn;
        }


        /// <summary>
        /// Reads the BIOS serial number through WMI from the first returned object only; a null
        /// value keeps "UNKNOWN", and any exception is logged as a warning instead of being
        /// rethrown.
        /// </summary>
        private string HardwareSerialNumber()
        {
            var rtn = "UNKNOWN";
            ManagementObjectSearcher mos = null;
            try
            {
                mos = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
                var moCollection = mos.Get();
                var moEnumerator = moCollection.GetEnumerator();
                moEnumerator.MoveNext();
                var serialNumber = moEnumerator.Current["SerialNumber"];
                if (serialNumber != null)
                {
                    rtn = serialNumber.ToString().Trim();
                }
            }
            catch (Exception e)
            {
                _logger.TraceWarning(
                    "HardwareSerialNumber -- Unable to get serial number from this device! Details: {0}", e);
            }
            finally
            {
                if (mos != null)
                {
                    mos.Dispose();
                }
            }
            return rtn;
        }


        private static string ConvertToXml(DataTable dt)
        {
            using (var writer = new StringWriter())
            {
                // WriteSchema puts the column definitions ahead of the rows, so the table can be
                // rebuilt with its column types.
                dt.WriteXml(writer, XmlWriteMode.WriteSchema);
                return writer.ToString();
            }
        }
    }
}
