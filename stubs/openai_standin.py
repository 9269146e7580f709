#!/usr/bin/env python3
"""Stand-in for the OpenAI-compatible API, used only for running and testing
makaleAiBot on this machine (it is not the real service; answers are computed
from the prompt, nothing is fetched).

Start:  python3 stubs/openai_standin.py PORT APIKEY
Listens on 127.0.0.1:PORT; point the program at http://127.0.0.1:PORT/{0}/{1}
and use APIKEY as its key. Routes: GET /v1/models, POST /v1/chat/completions,
POST /v1/images/generations. Python 3 standard library only.
"""
import base64, hashlib, json, random, re, struct, sys, time, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

MODELS = ["gpt-4o-mini", "gpt-4o", "gpt-4.1-mini", "dall-e-3", "gpt-image-1",
          "text-embedding-3-small"]
PATTERNS = ["{k} Hakkında Bilmeniz Gereken {i} Şey", "{k} Rehberi: Adım Adım",
            "{k} ile İlgili En Sık Sorulan Sorular", "{k} Nedir, Nasıl Kullanılır?",
            "Yeni Başlayanlar İçin {k}", "{k} Seçerken Dikkat Edilmesi Gereken {i} Nokta",
            "{k}: Avantajlar ve Dezavantajlar", "Uzmanlardan {k} Önerileri",
            "{k} Hakkında {i} Yanlış Bilinen Gerçek", "{k} ile Zaman Kazanmanın Yolları"]


def err(message, etype="invalid_request_error", code=None, param=None):
    return {"error": {"message": message, "type": etype, "param": param, "code": code}}


def text_of(content):
    if isinstance(content, str):
        return content
    if isinstance(content, list):
        return "\n".join(p.get("text", "") if isinstance(p, dict) else str(p) for p in content)
    return "" if content is None else str(content)


def num_before(word, text, default):
    m = re.search(r"(\d+)\s*" + word, text, re.I)
    return int(m.group(1)) if m else default


def titles(prompt, keyword):
    m = re.search(r"\d+", prompt)
    n = min(max(1, int(m.group())), 1000) if m else 5
    out = []
    for i in range(n):
        t = PATTERNS[i % len(PATTERNS)].format(k=keyword, i=i + 3)
        if i >= len(PATTERNS):
            t += " (Bölüm %d)" % (i // len(PATTERNS) + 1)
        out.append("%d. %s" % (i + 1, t))
    return "\n".join(out)


def article(prompt, title, rng):
    m = re.search(r"^\s*Alt başlıklar\s*:(.*)$", prompt, re.M | re.I)
    subs = [s.strip() for s in (m.group(1).split(";") if m else []) if s.strip()]
    if not subs:
        subs = [title + " Nedir?", title + " Nasıl Yapılır?", "Sonuç"]
    p = num_before("paragraf", prompt, 2) or 1
    w = min(max(num_before("kelime", prompt, 100), 5), 60)
    words = re.findall(r"\w+", " ".join([title] + subs)) or ["metin"]
    html = "html" in prompt.lower()

    def para(sub):
        pool = re.findall(r"\w+", sub) + words
        ws = [rng.choice(pool).lower() for _ in range(w)]
        return ws[0].capitalize() + " " + " ".join(ws[1:]) + "."

    if html:
        parts = ["<h1>%s</h1>" % title]
        for s in subs:
            parts.append("<h2>%s</h2>" % s)
            parts += ["<p>%s</p>" % para(s) for _ in range(p)]
        return "\n".join(parts)
    parts = [title]
    for s in subs:
        parts.append(s + "\n" + "\n\n".join(para(s) for _ in range(p)))
    return "\n\n".join(parts)


def answer(prompt):
    seed = hashlib.md5(prompt.encode()).hexdigest()
    rng = random.Random(seed)
    low = prompt.lower()
    bl = re.search(r"^\s*Başlık\s*:\s*(.+)$", prompt, re.M | re.I)
    kw = re.search(r"[\"“]([^\"”]+)[\"”]", prompt)
    if bl:
        return article(prompt, bl.group(1).strip(), rng)
    if kw and ("başlık" in low or "başlik" in low or "title" in low):
        return titles(prompt, kw.group(1).strip())
    words = re.findall(r"\w+", prompt) or ["boş", "istek"]
    rng.shuffle(words)
    return "Yanıt: " + " ".join(words[:20]) + "."


def png(w, h, rgb):
    row = b"\x00" + bytes(rgb) * w
    raw = zlib.compress(row * h, 6)

    def chunk(t, d):
        return struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d) & 0xffffffff)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", raw) + chunk(b"IEND", b""))


def svg(w, h, rgb):
    c = "#%02x%02x%02x" % tuple(rgb)
    return ('<svg xmlns="http://www.w3.org/2000/svg" width="%d" height="%d" viewBox="0 0 %d %d">'
            '<rect width="%d" height="%d" fill="%s"/><circle cx="%d" cy="%d" r="%d" fill="#ffffff"/>'
            '</svg>' % (w, h, w, h, w, h, c, w // 2, h // 2, max(1, min(w, h) // 4))).encode()


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):
        pass

    def send(self, code, obj):
        data = json.dumps(obj, ensure_ascii=False).encode()
        self.send_response(code)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def authorised(self):
        given = self.headers.get("Authorization", "")
        if given == "Bearer " + KEY:
            return True
        key = given[7:] if given.startswith("Bearer ") else given
        self.send(401, err("Incorrect API key provided: %s. You can find your API key at "
                           "https://platform.openai.com/account/api-keys." % key,
                           code="invalid_api_key"))
        return False

    def do_GET(self):
        if not self.authorised():
            return
        if self.path.split("?")[0].rstrip("/") == "/v1/models":
            now = int(time.time())
            return self.send(200, {"object": "list", "data": [
                {"id": m, "object": "model", "created": now, "owned_by": "standin"} for m in MODELS]})
        self.send(404, err("Invalid URL (GET %s)" % self.path))

    def do_POST(self):
        n = int(self.headers.get("Content-Length") or 0)
        raw = self.rfile.read(n) if n else b""
        if not self.authorised():
            return
        path = self.path.split("?")[0].rstrip("/")
        if path not in ("/v1/chat/completions", "/v1/images/generations"):
            return self.send(404, err("Invalid URL (POST %s)" % self.path))
        try:
            body = json.loads(raw.decode("utf-8"))
            assert isinstance(body, dict)
        except Exception:
            return self.send(400, err("We could not parse the JSON body of your request."))
        if not body.get("model"):
            return self.send(400, err("you must provide a model parameter", param="model"))
        now = int(time.time())
        if path == "/v1/chat/completions":
            msgs = body.get("messages") or []
            users = [text_of(m.get("content")) for m in msgs if isinstance(m, dict) and m.get("role") == "user"]
            prompt = users[-1] if users else "\n".join(text_of(m.get("content")) for m in msgs if isinstance(m, dict))
            ans = answer(prompt)
            pt, ct = len(prompt.split()), len(ans.split())
            return self.send(200, {
                "id": "chatcmpl-" + hashlib.sha1((prompt + str(time.time())).encode()).hexdigest()[:24],
                "object": "chat.completion", "created": now, "model": body.get("model"),
                "choices": [{"index": 0, "message": {"role": "assistant", "content": ans},
                             "finish_reason": "stop"}],
                "usage": {"prompt_tokens": pt, "completion_tokens": ct, "total_tokens": pt + ct}})
        size = str(body.get("size") or "1024x1024")
        m = re.fullmatch(r"(\d+)x(\d+)", size)
        if not m or not (0 < int(m.group(1)) <= 4096 and 0 < int(m.group(2)) <= 4096):
            return self.send(400, err("Invalid size '%s'; expected WIDTHxHEIGHT." % size, param="size"))
        w, h = int(m.group(1)), int(m.group(2))
        prompt = str(body.get("prompt") or "")
        rgb = hashlib.md5(prompt.encode()).digest()[:3]
        img = svg(w, h, rgb) if "svg" in str(body.get("model") or "") else png(w, h, rgb)
        b64 = base64.b64encode(img).decode()
        try:
            count = max(1, min(10, int(body.get("n") or 1)))
        except (TypeError, ValueError):
            return self.send(400, err("Invalid n.", param="n"))
        self.send(200, {"created": now, "data": [{"b64_json": b64} for _ in range(count)]})


if __name__ == "__main__":
    if len(sys.argv) != 3:
        sys.exit("usage: python3 stubs/openai_standin.py PORT APIKEY")
    KEY = sys.argv[2]
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
