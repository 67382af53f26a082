#!/usr/bin/env python3
# Writes the blank placeholder art the program embeds (no art ships with the sources):
# icons as BMP-based .ico with a 16 and a 32 px image, images as plain .png/.bmp.
# Run from this folder: python3 make_placeholders.py
import struct, zlib

ICONS = ["p2x16", "p2c", "mountdisk", "mount_image", "mount_storage", "mount_agent_disk",
         "create_storage", "folder", "read_log", "refresh_mount", "unmountdisk", "unmountdisk_all",
         "columns", "diskdriveunknown", "diskdrivefixed", "diskdriveremote", "diskdrivecdrom",
         "diskdriveramdisk", "diskdriveremovable"]
# banners get a pale tint each, so a rotation can be told apart on screen
IMAGES = {"banner_dc.png": (240, 240, 255), "banner_p2c.png": (240, 255, 240),
          "banner_p2ee.png": (255, 240, 240), "banner_training.png": (255, 255, 230)}

def square(size, x, y):
    edge = x in (0, size - 1) or y in (0, size - 1)
    return (128, 128, 128) if edge else (208, 208, 208)

def ico_image(size):
    header = struct.pack("<IiiHHIIiiII", 40, size, size * 2, 1, 32, 0, 0, 0, 0, 0, 0)
    pixels = b"".join(bytes((b, g, r, 255)) for y in range(size) for x in range(size)
                      for r, g, b in [square(size, x, y)])
    mask = b"\0" * (((size + 31) // 32) * 4 * size)
    return header + pixels + mask

def ico():
    images = [ico_image(16), ico_image(32)]
    out = struct.pack("<HHH", 0, 1, len(images))
    offset = 6 + 16 * len(images)
    for size, data in zip((16, 32), images):
        out += struct.pack("<BBBBHHII", size, size, 0, 0, 1, 32, len(data), offset)
        offset += len(data)
    return out + b"".join(images)

def png(width, height, rgb):
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    raw = b"".join(b"\0" + bytes(rgb) * width for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(raw)) + chunk(b"IEND", b""))

def bmp(size, rgb):
    row = bytes(rgb[::-1]) * size
    row += b"\0" * ((4 - len(row) % 4) % 4)
    data = row * size
    return (b"BM" + struct.pack("<IHHI", 54 + len(data), 0, 0, 54)
            + struct.pack("<IiiHHIIiiII", 40, size, size, 1, 24, 0, len(data), 2835, 2835, 0, 0) + data)

for name in ICONS:
    open("Icons/" + name + ".ico", "wb").write(ico())
for name, tint in IMAGES.items():
    open("Images/" + name, "wb").write(png(240, 560, tint))
open("Images/registration.png", "wb").write(png(160, 290, (255, 255, 255)))
open("Images/warning.bmp", "wb").write(bmp(32, (255, 255, 255)))
