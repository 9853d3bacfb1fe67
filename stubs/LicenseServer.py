#!/usr/bin/env python3
# Stand-in for the licence server (config.lcsSvrCgi: ama-info.cgi, ama-pass.cgi, ama-online.cgi),
# as Login.cs (AccessVpInfo, AccessVpPass), Start.Online.cs (AccessOnlineSub) and
# Start.LoadAndRegister.cs (logoff) call it. It always refuses: no licence, no login, no online
# list. It listens on 127.0.0.1 only.
#
#   python3 LicenseServer.py PORT              serve on 127.0.0.1:PORT (0: a free port); prints its URL
#   python3 LicenseServer.py --amasvrcgi PORT  write amasvrcgi.xml in the current folder, pointing the
#                                              program at http://127.0.0.1:PORT/ (the form ReadLicenseSvr reads)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs


def reply(code, records):
	# the code's reply format: VP-REP=n, the record lines (fields split by '\'), VP-END; shift-jis
	return "\r\n".join(["VP-REP=%d" % code] + records + ["VP-END", ""]).encode("shift-jis")


def answer(cgi, q):
	def arg(name):
		return q.get(name, [""])[0]
	if cgi == "ama-info.cgi":
		# VP-REP=1: latest version\base url\message; the dialog shows the message in red
		if not arg("sv").isdigit():
			return reply(1, ["0\\\\パラメータエラー。"])
		return reply(1, [arg("sv") + "\\\\このライセンスサーバー（スタンドイン）はライセンスの確認とログインを受け付けません。"])
	if cgi == "ama-pass.cgi":
		# VP-REP=1: the entries are wrong; VP-REP=2: the login is not allowed
		return reply(1 if arg("id") == "" else 2, [])
	if cgi == "ama-online.cgi":
		# VP-REP=1: parameter error; VP-REP=2: over the limit of connected users, the limit on the record line
		return reply(1 if arg("id") == "" else 2, ["0"])
	return None


class Handler(BaseHTTPRequestHandler):
	def do_GET(self):
		u = urlsplit(self.path)
		body = answer(u.path.rsplit("/", 1)[-1], parse_qs(u.query, encoding="shift-jis"))
		if body is None:
			self.send_error(404)
			return
		self.send_response(200)
		self.send_header("Content-Type", "text/plain; charset=Shift_JIS")
		self.send_header("Content-Length", str(len(body)))
		self.end_headers()
		self.wfile.write(body)


def amasvrcgi(port):
	# ReadLicenseSvr turns the hex "bin" into amasvrcgi-h.xml and reads the server's base URL from its "lcs"
	inner = "<amasvrcgi><svr><lcs>http://127.0.0.1:%d/</lcs></svr></amasvrcgi>" % port
	with open("amasvrcgi.xml", "w") as f:
		f.write("<amasvrcgi><svr><bin>%s</bin></svr></amasvrcgi>\n" % inner.encode("utf-8").hex().upper())


if __name__ == "__main__":
	if len(sys.argv) == 3 and sys.argv[1] == "--amasvrcgi":
		amasvrcgi(int(sys.argv[2]))
		sys.exit(0)
	srv = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
	print("http://127.0.0.1:%d/" % srv.server_port, flush=True)
	srv.serve_forever()
