using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Quabetro.Downloader
{
    internal class OrderItem : AdebsOrderInfo
    {
        private readonly string _fileName;
        private readonly string _remoteFilename;
        private readonly string _remoteMd5File;
        private readonly string _remoteScrFile;

        public static IEnumerable<OrderItem> Convert(string xml)
        {
            using (var schema = Assembly.GetExecutingAssembly().GetManifestResourceStream("Quabetro.Downloader.NewDataSet.xsd"))
            {
                var ds = new DataSet();
                ds.ReadXmlSchema(schema);
                ds.ReadXml(new StringReader(xml));

                if (ds.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                return ds.Tables[0].Rows.Cast<DataRow>().Select(Convert).Where(item => item != null).ToList();
            }
        }

        private static OrderItem Convert(DataRow row)
        {
            if (row["SD_Download_Status"] == DBNull.Value || (string) row["SD_Download_Status"] != "E")
            {
                var orderNumber = (int) row["SH_ARC_Order"];
                var shipmentNumber = (int) row["SH_ARC_Shipment"];
                var lineNumber = (int) row["SD_ARC_Line"];
                var fileName = (string) row["SD_Download_Path"];
                var quabetroId = (string) row["SH_DMPID"];
                return new OrderItem(orderNumber, shipmentNumber, lineNumber, fileName, quabetroId);
            }
            return null;
        }

        private OrderItem(int orderNumber, int shipmentNumber, int lineNumber, string fileName, string quabetroId)
            : base(orderNumber, shipmentNumber, lineNumber)
        {
            _fileName = fileName;
            _remoteFilename =
                String.Format("/usr/quabetro{0}/Content/{1}/{2}/{3}/{4}", quabetroId, orderNumber, shipmentNumber,
                              lineNumber, fileName);
            _remoteMd5File
                = String.Format("/usr/quabetro{0}/Content/{1}/{2}/{3}/{4}.MD5", quabetroId, orderNumber, shipmentNumber,
                                lineNumber, fileName);
            _remoteScrFile = string.Format("/usr/quabetro{0}/Content/{1}/{2}/Update.SCR", quabetroId, orderNumber, shipmentNumber);
        }

        public string RemoteScrFile
        {
            get { return _remoteScrFile; }
        }

        public string RemoteMd5File
        {
            get { return _remoteMd5File; }
        }

        public string RemoteFilename
        {
            get { return _remoteFilename; }
        }

        public string FileName
        {
            get { return _fileName; }
        }
    }
}
