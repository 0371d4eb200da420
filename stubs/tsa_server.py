#!/usr/bin/env python3
"""Stand-in for the RFC 3161 timestamp server, for tries and tests on this machine.

    python3 stubs/tsa_server.py PORT USER PASSWORD [WORKDIR]

Binds to 127.0.0.1:PORT. On first start it makes a test CA and a TSA certificate in WORKDIR
(default ./tsa-work) and prints the CA file's path. POSTed application/timestamp-query bodies are
answered with `openssl ts -reply`; a request without the Basic credentials USER:PASSWORD gets 401.
"""
import base64
import http.server
import os
import subprocess
import sys
import tempfile

CONFIG = """[ tsa ]
default_tsa = tsa_config
[ tsa_config ]
dir = {dir}
serial = $dir/serial
signer_cert = $dir/tsa.crt
certs = $dir/ca.crt
signer_key = $dir/tsa.key
signer_digest = sha256
default_policy = 1.2.3.4.1
digests = sha1, sha256, sha384, sha512
accuracy = secs:1
ess_cert_id_alg = sha256
ess_cert_id_chain = no
[ tsa_ext ]
basicConstraints = CA:FALSE
keyUsage = critical, digitalSignature
extendedKeyUsage = critical, timeStamping
"""


def openssl(*args):
    subprocess.run(["openssl", *args], check=True, capture_output=True)


def prepare(work):
    """Makes the CA, the TSA certificate and the openssl config once; returns the config path."""
    os.makedirs(work, exist_ok=True)
    config = os.path.join(work, "tsa.cnf")
    if not os.path.exists(os.path.join(work, "tsa.crt")):
        with open(config, "w") as f:
            f.write(CONFIG.format(dir=work))
        with open(os.path.join(work, "serial"), "w") as f:
            f.write("01\n")
        j = lambda name: os.path.join(work, name)
        openssl("req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650", "-subj",
                "/CN=Test Timestamp CA", "-keyout", j("ca.key"), "-out", j("ca.crt"))
        openssl("req", "-newkey", "rsa:2048", "-nodes", "-subj", "/CN=Test TSA",
                "-keyout", j("tsa.key"), "-out", j("tsa.csr"))
        openssl("x509", "-req", "-in", j("tsa.csr"), "-CA", j("ca.crt"), "-CAkey", j("ca.key"),
                "-CAcreateserial", "-days", "3650", "-extfile", config, "-extensions", "tsa_ext",
                "-out", j("tsa.crt"))
    return config


def main():
    port, user, password = int(sys.argv[1]), sys.argv[2], sys.argv[3]
    work = os.path.abspath(sys.argv[4] if len(sys.argv) > 4 else "tsa-work")
    config = prepare(work)
    expected = "Basic " + base64.b64encode(f"{user}:{password}".encode()).decode()

    class Handler(http.server.BaseHTTPRequestHandler):
        def do_POST(self):
            body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
            if self.headers.get("Authorization") != expected:
                self.send_response(401)
                self.send_header("WWW-Authenticate", 'Basic realm="tsa"')
                self.send_header("Content-Length", "0")
                self.end_headers()
                return
            with tempfile.TemporaryDirectory() as tmp:
                query, reply = os.path.join(tmp, "q.tsq"), os.path.join(tmp, "r.tsr")
                with open(query, "wb") as f:
                    f.write(body)
                run = subprocess.run(["openssl", "ts", "-reply", "-config", config, "-queryfile",
                                      query, "-out", reply], capture_output=True)
                if run.returncode != 0:
                    self.send_response(400)
                    self.send_header("Content-Length", "0")
                    self.end_headers()
                    return
                with open(reply, "rb") as f:
                    data = f.read()
            self.send_response(200)
            self.send_header("Content-Type", "application/timestamp-reply")
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            self.wfile.write(data)

        def log_message(self, *args):
            pass

    server = http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print(os.path.join(work, "ca.crt"), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
