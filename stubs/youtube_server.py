#!/usr/bin/env python3
"""Stand-in for the two servers that the YouTube library reaches at addresses fixed in its code:
the update server of YouTube.Dynamic.dll (Html.CheckForUpdates) and YouTube (search feed, watch
pages, video files). It is reached as an HTTP proxy (http_proxy=http://127.0.0.1:PORT), so every
request arrives with its absolute URL, and it answers by the URL's path whatever the host.

    python3 stubs/youtube_server.py VIDEO_FOLDER YOUTUBE_DYNAMIC_DLL [PORT]

Everything it serves is made from the video files in VIDEO_FOLDER (a video's title is its file
name without extension) and from the DLL. PORT 0 takes a free port; the first line printed names
the port it listens on.
"""
import base64
import hashlib
import html
import mimetypes
import os
import subprocess
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, urlsplit

UPDATE_DIR = "/updatedata/youtubesongdownloader/"


def assembly_version(path):
    """The "Assembly Version" string of the DLL's version resource (UTF-16 key, then padding to
    four bytes from the start of the String block, then the UTF-16 value)."""
    data = open(path, "rb").read()
    key = "Assembly Version\0".encode("utf-16-le")
    at = data.index(key)
    start = at - 6
    pos = at + len(key)
    pos += (start - pos) % 4
    end = pos
    while data[end:end + 2] != b"\0\0":
        end += 2
    return data[pos:end].decode("utf-16-le")


def video_id(file_name):
    """An eleven-character id like YouTube's, the same for the same file name."""
    digest = hashlib.md5(file_name.encode("utf-8")).digest()
    return base64.urlsafe_b64encode(digest).decode("ascii")[:11]


def duration(path):
    """Running time measured with ffprobe: mm:ss, or hh:mm:ss from an hour."""
    out = subprocess.run(["ffprobe", "-v", "error", "-show_entries", "format=duration",
                          "-of", "csv=p=0", path], capture_output=True, text=True, check=True)
    seconds = int(float(out.stdout.strip()))
    hours, rest = divmod(seconds, 3600)
    if hours:
        return "%02d:%02d:%02d" % (hours, rest // 60, rest % 60)
    return "%02d:%02d" % (rest // 60, rest % 60)


class Handler(BaseHTTPRequestHandler):
    folder = None
    dll = None

    def videos(self):
        """(id, title, path) of every file in the folder."""
        for name in sorted(os.listdir(self.folder)):
            path = os.path.join(self.folder, name)
            if os.path.isfile(path):
                yield video_id(name), os.path.splitext(name)[0], path

    def video(self, query):
        """(id, title, path) of the video named by the query's v (watch page) or id (file)."""
        params = parse_qs(query)
        ids = params.get("v", []) + params.get("id", [])
        return next((v for v in self.videos() if v[0] in ids), None)

    def do_GET(self):
        url = urlsplit(self.path)
        base = "http://%s" % (url.netloc or self.headers.get("Host", ""))
        video = self.video(url.query)
        if url.path == UPDATE_DIR + "youtubedll.xml":
            major, minor = assembly_version(self.dll).split(".")[:2]
            link = base + UPDATE_DIR + "YouTube.Dynamic.dll"
            self.send("text/xml", ("<Version><Major>%s</Major><Minor>%s</Minor><Link>%s</Link></Version>"
                                   % (major, minor, link)).encode("utf-8"))
        elif url.path == UPDATE_DIR + "YouTube.Dynamic.dll":
            self.send_file("application/octet-stream", self.dll)
        elif url.path == "/feeds/base/videos":
            self.send("application/atom+xml", self.feed(parse_qs(url.query).get("q", [""])[0]))
        elif url.path == "/watch" and video:
            self.send("text/html; charset=utf-8", self.watch_page(base, *video))
        elif url.path == "/videoplayback" and video:
            self.send_file(mimetypes.guess_type(video[2])[0] or "application/octet-stream", video[2])
        else:
            self.send_error(404)

    def feed(self, keyword):
        """Atom feed with an entry for each video whose title contains the keyword."""
        entries = []
        for vid, title, path in self.videos():
            if keyword.lower() not in title.lower():
                continue
            content = ('<div><img alt="" src="http://i.ytimg.com/vi/%s/default.jpg"></div>'
                       '<div>%s</div>' % (vid, duration(path)))
            watch = "http://www.youtube.com/watch?v=%s&feature=youtube_gdata" % vid
            entries.append('<entry><id>%s</id><title>%s</title><content type="html">%s</content>'
                           '<link rel="alternate" href="%s"/></entry>'
                           % (vid, html.escape(title), html.escape(content), html.escape(watch)))
        return ('<?xml version="1.0" encoding="UTF-8"?><feed xmlns="http://www.w3.org/2005/Atom">'
                '<title>%s</title>%s</feed>' % (html.escape(keyword), "".join(entries))).encode("utf-8")

    def watch_page(self, base, vid, title, path):
        """Watch page whose embed tag carries the stream map, percent-encoded twice."""
        stream_map = "url=%s&fallback_host=tc.v1.cache.youtube.com&quality=medium&itag=18" % quote(
            "%s/videoplayback?id=%s" % (base, vid), safe="")
        flashvars = "fs=1&url_encoded_fmt_stream_map=%s&video_id=%s" % (quote(stream_map, safe=""), vid)
        return ('<html>\n<head>\n<title>YouTube- %s</title>\n</head>\n<body>\n'
                '<embed type="application/x-shockwave-flash" src="http://s.ytimg.com/yt/swf/watch.swf"\n'
                ' flashvars="%s" allowfullscreen="true"></embed>\n</body>\n</html>\n'
                % (title, html.escape(flashvars))).encode("utf-8")

    def send(self, content_type, body):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def send_file(self, content_type, path):
        self.send_response(200)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(os.path.getsize(path)))
        self.end_headers()
        with open(path, "rb") as f:
            try:
                for chunk in iter(lambda: f.read(65536), b""):
                    self.wfile.write(chunk)
            except (BrokenPipeError, ConnectionResetError):
                pass  # the client stopped the download


def main():
    if len(sys.argv) < 3:
        sys.exit(__doc__)
    Handler.folder, Handler.dll = sys.argv[1], sys.argv[2]
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[3]) if len(sys.argv) > 3 else 8631), Handler)
    print("Serving on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
