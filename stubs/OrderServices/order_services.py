#!/usr/bin/env python3
"""Stand-in for the downloader's two outside web services, on 127.0.0.1 (SOAP 1.1 over HTTP, as the
downloader's generated clients send it):
- the orders service (contract ServiceSoap): the content list for a customer and Quabetro id, read from
  the order files it holds (DATA/<customerNumber>/*.xml, NewDataSet rows); line begin/end set the
  line's SD_Download_Status to B/E in that file; every status update is recorded in DATA/updates.log;
- the film-id service (ICinemaPlayerAugmentService.GetGaltetecFilmId): the id from its film catalog
  DATA/films.txt ("filmNumber version filmId" lines), 0 when the film is not in it.

  order_services.py serve DATA [PORT]   serve (port 8731 by default)
  order_services.py order DATA ORDER    give it an example order of two films, customer 1001, Quabetro 7:
                                        files, MD5s and SCR on the SFTP server (stubs/OpenSSH), rows here
"""
import base64, glob, hashlib, os, sys, threading
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
TEMPURI = "http://tempuri.org/"
SFTP_ROOT = "/srv/quabetro-sftp"
lock = threading.Lock()


def order_files(data, customer="*"):
    return sorted(glob.glob(os.path.join(data, customer, "*.xml")))


def content_list(data, customerNumber, quabetroId):
    rows = []
    for path in order_files(data, customerNumber):
        rows += [r for r in ET.parse(path).getroot() if r.findtext("SH_DMPID") == quabetroId]
    if not rows:
        return ""
    result = ET.Element("NewDataSet")
    result.extend(rows)
    return ET.tostring(result, encoding="unicode")


def set_line_status(data, status, orderNumber, shipmentNumber, lineNumber):
    key = (orderNumber, shipmentNumber, lineNumber)
    for path in order_files(data):
        tree = ET.parse(path)
        for row in tree.getroot():
            if tuple(row.findtext(k) for k in ("SH_ARC_Order", "SH_ARC_Shipment", "SD_ARC_Line")) == key:
                if row.find("SD_Download_Status") is None:
                    ET.SubElement(row, "SD_Download_Status")
                row.find("SD_Download_Status").text = status
                tree.write(path)
                return "Line %s-%s-%s set to %s" % (key + (status,))
    return "Line %s-%s-%s not found" % key


def film_id(data, orderNumber, version, filmNumber):
    path = os.path.join(data, "films.txt")
    for line in open(path) if os.path.exists(path) else []:
        parts = line.split()
        if parts[:2] == [filmNumber, version]:
            return parts[2]
    return "0"


def call(data, op, args):
    if op == "GetContentListForDownload":
        return content_list(data, args["customerNumber"], args["quabetroId"])
    if op == "GetGaltetecFilmId":
        return film_id(data, args["orderNumber"], args.get("version"), args["filmNumber"])
    if op.startswith("Update") and op.endswith("Download"):
        with open(os.path.join(data, "updates.log"), "a") as log:
            log.write(" ".join([op] + list(args.values())) + "\n")
        if op.startswith("UpdateLine"):
            return set_line_status(data, "B" if "Begin" in op else "E", *args.values())
        return "Order %s-%s recorded as %s" % (args["orderNumber"], args["shipmentNumber"], op[11:])
    raise KeyError(op)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = ET.fromstring(self.rfile.read(int(self.headers["Content-Length"])))
        request = body.find("{%s}Body" % SOAP)[0]
        op = request.tag.split("}")[-1]
        args = {child.tag.split("}")[-1]: child.text for child in request}
        try:
            with lock:
                result = call(self.server.data, op, args)
            reply = '<%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse>' % (op, TEMPURI, op, escape(result), op, op)
            code = 200
        except Exception as ex:
            reply = "<s:Fault><faultcode>s:Client</faultcode><faultstring>%s</faultstring></s:Fault>" % escape(repr(ex))
            code = 500
        out = ('<s:Envelope xmlns:s="%s"><s:Body>%s</s:Body></s:Envelope>' % (SOAP, reply)).encode()
        self.send_response(code)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(out)))
        self.end_headers()
        self.wfile.write(out)


def example_order(data, order):
    """Two films of one shipment, as the orders back end would publish them."""
    shipment_dir = os.path.join(SFTP_ROOT, "usr/quabetro7/Content", order, "1")
    scr, rows = [], ET.Element("NewDataSet")
    for line in ("1", "2"):
        name, film_number, title = "Film%s.mpg" % line, order + line, "Film %s of order %s" % (line, order)
        os.makedirs(os.path.join(shipment_dir, line), exist_ok=True)
        movie = os.urandom(300000 * int(line))
        with open(os.path.join(shipment_dir, line, name), "wb") as f:
            f.write(movie)
        with open(os.path.join(shipment_dir, line, name + ".MD5"), "w") as f:
            f.write(base64.b64encode(hashlib.md5(movie).digest()).decode())
        scr.append("^".join(["U", "1", "", "MPEG2", title, "EN", "A", str(60 * int(line)), "PG", "2027-01-01",
                             "2027-12-31", "", "", "", "D:\\%s\\%s\\%s\\%s" % (order, line, film_number, name)]))
        row = ET.SubElement(rows, "Table")
        for tag, text in (("SH_ARC_Order", order), ("SH_ARC_Shipment", "1"), ("SH_DMPID", "7"),
                          ("SD_ARC_Line", line), ("SD_Download_Path", name)):
            ET.SubElement(row, tag).text = text
        with open(os.path.join(data, "films.txt"), "a") as f:
            f.write("%s EN %s\n" % (film_number, 900000 + int(film_number)))
    with open(os.path.join(shipment_dir, "Update.SCR"), "w", newline="\r\n") as f:
        f.write("\n".join(scr) + "\n")
    os.makedirs(os.path.join(data, "1001"), exist_ok=True)
    ET.ElementTree(rows).write(os.path.join(data, "1001", order + ".xml"))


if __name__ == "__main__":
    if sys.argv[1] == "order":
        example_order(sys.argv[2], sys.argv[3])
    else:
        server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[3]) if len(sys.argv) > 3 else 8731), Handler)
        server.data = sys.argv[2]
        server.serve_forever()
