#!/usr/bin/env python3
# Stand-in for the USB 3D printer, a device these machines lack. It opens a pseudo-terminal and
# links its path at the argument (default /tmp/printer): starting it is plugging the printer in,
# stopping it (SIGTERM or Ctrl-C) unplugging it. Each line "N<n> <text>*<sum>" is answered "ok"
# and printed with whether its sum matches and the answer; M104 S<t> sets the nozzle's target, and
# M105 answers with the nozzle's temperature, which moves toward the target by RATE degrees a second.
import os, signal, sys, time, tty

RATE = 50.0
path = sys.argv[1] if len(sys.argv) > 1 else "/tmp/printer"
master, slave = os.openpty()
tty.setraw(slave)
if os.path.lexists(path):
    os.remove(path)
os.symlink(os.ttyname(slave), path)
signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
nozzle, target, since = 25.0, 0.0, time.time()


def temperature():
    global nozzle, since
    now = time.time()
    step = RATE * (now - since)
    nozzle = min(target, nozzle + step) if nozzle < target else max(target, nozzle - step, 25.0)
    since = now
    return nozzle


def answer(line):
    global target
    body, _, sent = line.partition("*")
    total = 0
    for ch in body:
        total ^= ord(ch)
    check = "sum ok" if sent == str(total) else "SUM WRONG, expected %d" % total
    words = body.split()
    text = words[1:] if words and words[0].startswith("N") else words
    if text and text[0] == "M104":
        temperature()
        target = next((float(w[1:]) for w in text if w.startswith("S")), target)
    reply = "ok"
    if text and text[0] == "M105":
        reply = "ok T:%.1f /%.1f B:0.0 /0.0" % (temperature(), target)
    print(line, check, "->", reply, flush=True)
    return reply + "\n"


try:
    pending = b""
    while True:
        pending += os.read(master, 4096)
        while b"\n" in pending:
            line, pending = pending.split(b"\n", 1)
            os.write(master, answer(line.decode("ascii", "replace").strip()).encode())
except KeyboardInterrupt:
    pass
finally:
    os.remove(path)
