#!/usr/bin/env python3
"""STAND-IN for the Ecvi web service and the document image service, which can't be had here.

POST /scan    checks basic authentication against --user and --token (401 when wrong) and keeps the
              JSON body it receives as scan-<n>.json in --store.
POST /image   (any other path than /scan) checks the same authentication, keeps the posted image as
              <guid>.img in --store and answers {"guid":"<guid>"}, whose characters 9 to 45 are the guid.
Listens on localhost only.
"""
import argparse, base64, http.server, os, uuid


def main():
    parser = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    parser.add_argument("--port", type=int, default=4215)
    parser.add_argument("--user", default="hotel")
    parser.add_argument("--token", default="secret")
    parser.add_argument("--store", default="/tmp/ecvi-standin")
    args = parser.parse_args()
    os.makedirs(args.store, exist_ok=True)
    expected = "Basic " + base64.b64encode(f"{args.user}:{args.token}".encode()).decode()

    class Handler(http.server.BaseHTTPRequestHandler):
        def do_POST(self):
            body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
            if self.headers.get("Authorization") != expected:
                return self.answer(401, b'{"error":"unauthorized"}')
            if self.path.rstrip("/").endswith("/scan"):
                count = len([f for f in os.listdir(args.store) if f.startswith("scan-")])
                with open(os.path.join(args.store, f"scan-{count + 1:05d}.json"), "wb") as f:
                    f.write(body)
                return self.answer(200, b'{"status":"ok"}')
            guid = str(uuid.uuid4())
            with open(os.path.join(args.store, guid + ".img"), "wb") as f:
                f.write(body)
            self.answer(200, ('{"guid":"%s"}' % guid).encode())

        def answer(self, code, payload):
            self.send_response(code)
            self.send_header("Content-Type", "application/json")
            self.send_header("Content-Length", str(len(payload)))
            self.end_headers()
            self.wfile.write(payload)

    http.server.ThreadingHTTPServer(("localhost", args.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
