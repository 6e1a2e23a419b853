#!/usr/bin/env python3
# Stand-in for the church's sermons web site (admin pages), used by the publisher's tests and manual runs.
# Usage: python3 site.py PORT USER PASSWORD [FOLDER]
import base64, datetime, json, os, re, shutil, sys, threading
import urllib.parse
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PORT, USER, PASSWORD = int(sys.argv[1]), sys.argv[2], sys.argv[3]
FOLDER = os.path.abspath(sys.argv[4] if len(sys.argv) > 4 else ".")
DATA = os.path.join(FOLDER, "SermonEnums.xml")
LOCK = threading.Lock()


def ids(table):
    root = ET.parse(DATA).getroot()
    return {(row.findtext("Id") or "").strip() for row in root.findall(table)}


def check_sermon(fields):
    title = fields.get("Title")
    if title is None or not title.strip():
        return "Title is required"
    for name, table in (("SpeakerID", "Speakers"), ("ServiceTypeID", "ServiceTypes")):
        value = fields.get(name)
        if value is None or not value.strip():
            return name + " is required"
        if value.strip() not in ids(table):
            return "%s %s does not exist" % (name, value)
    date = fields.get("Date")
    if date is None or not date.strip():
        return "Date is required"
    try:
        if not re.fullmatch(r"\d{4}-\d{2}-\d{2}", date):
            raise ValueError
        datetime.datetime.strptime(date, "%Y-%m-%d")
    except ValueError:
        return "Date must be yyyy-MM-dd"
    return None


def multipart_file(body, content_type):
    m = re.search(r'boundary="?([^";]+)"?', content_type, re.I)
    if not m:
        return None
    for part in body.split(b"--" + m.group(1).strip().encode("latin-1"))[1:]:
        head, sep, content = part.partition(b"\r\n\r\n")
        if sep and b"filename=" in head.lower():
            return content[:-2] if content.endswith(b"\r\n") else content
    return None


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, code, body=b"", reason=None, content_type="text/plain; charset=utf-8", headers=()):
        if isinstance(body, str):
            body = body.encode("utf-8")
        self.send_response(code, reason)
        for name, value in headers:
            self.send_header(name, value)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def read_body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            chunks = []
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    while self.rfile.readline() not in (b"\r\n", b"\n", b""):
                        pass
                    return b"".join(chunks)
                chunks.append(self.rfile.read(size))
                self.rfile.readline()
        return self.rfile.read(int(self.headers.get("Content-Length") or 0))

    def authorized(self):
        expected = "Basic " + base64.b64encode((USER + ":" + PASSWORD).encode("utf-8")).decode("ascii")
        return self.headers.get("Authorization", "") == expected

    def handle_any(self):
        body = self.read_body()
        if not self.authorized():
            return self.reply(401, "Authentication required\n",
                              headers=[("WWW-Authenticate", 'Basic realm="Sermons"')])
        name = urllib.parse.unquote(urllib.parse.urlsplit(self.path).path.rsplit("/", 1)[-1])
        if self.command == "GET" and name == "SermonEnums.php":
            with open(DATA, "rb") as f:
                return self.reply(200, f.read(), content_type="text/xml; charset=utf-8")
        if self.command == "POST" and name == "ProcessEditSermon.php":
            pairs = urllib.parse.parse_qsl(body.decode("utf-8", "replace"), keep_blank_values=True)
            reason = check_sermon(dict(pairs))
            if reason:
                return self.reply(400, reason, reason=reason)
            with LOCK, open(os.path.join(FOLDER, "sermons.txt"), "a", encoding="utf-8") as f:
                f.write(json.dumps(dict(pairs)) + "\n")
            return self.reply(200, "OK")
        if self.command in ("PUT", "POST"):
            content_type = self.headers.get("Content-Type", "")
            if self.command == "POST" and content_type.lower().startswith("multipart/form-data"):
                body = multipart_file(body, content_type)
                if body is None:
                    return self.reply(400, "no file part", reason="no file part")
            with open(os.path.join(FOLDER, name), "wb") as f:
                f.write(body)
            return self.reply(200, "OK")
        return self.reply(404, "Not found\n")

    do_GET = do_POST = do_PUT = handle_any


if __name__ == "__main__":
    os.makedirs(FOLDER, exist_ok=True)
    if not os.path.exists(DATA):
        shutil.copyfile(os.path.join(os.path.dirname(os.path.abspath(__file__)), "SermonEnums.xml"), DATA)
    server = ThreadingHTTPServer(("127.0.0.1", PORT), Handler)
    print("listening on 127.0.0.1:%d" % PORT, flush=True)
    server.serve_forever()
