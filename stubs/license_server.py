#!/usr/bin/env python3
"""Stand-in for the licence server that LicenseManager calls. It never grants a paid licence.

checkuser4.php answers "<name>:Free" with the name last stored for id2, or "X:Free" when there is none;
renameuser2.php stores the name for id and answers OK. The program reaches it as its HTTP proxy, so requests
arrive with the server's absolute URL as their path.

Usage: python3 stubs/license_server.py PORT
"""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

names = {}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        query = {key: values[0] for key, values in parse_qs(url.query).items()}
        if url.path.startswith("/checkuser4.php"):
            answer = names.get(query.get("id2", ""), "X") + ":Free"
        elif url.path.startswith("/renameuser2.php") and query.get("id") and query.get("name"):
            names[query["id"]] = query["name"]
            answer = "OK"
        else:
            self.send_error(404)
            return
        body = answer.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
