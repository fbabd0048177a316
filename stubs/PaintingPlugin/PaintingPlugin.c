/* Stand-in for the native painting plug-in "PaintingPlugin" that ZenvoRix.TextureDrawer loads with
   DllImport. The texture handle is the engine stand-in's pinned RGBA32 pixel buffer (rows from the
   bottom up), with its width and height as two ints just before it. AddTextureChange copies the
   changed rectangle into it. */
#include <stdint.h>
#include <string.h>

void AddTextureChange(uint8_t *texture, const uint8_t *data, int startX, int startY, int width, int height)
{
    int32_t size[2];
    int row;

    if (texture == NULL || data == NULL || width <= 0 || height <= 0 || startX < 0 || startY < 0)
        return;
    memcpy(size, texture - sizeof(size), sizeof(size));
    if (startX + width > size[0] || startY + height > size[1])
        return;
    for (row = 0; row < height; row++)
        memcpy(texture + ((size_t)(startY + row) * size[0] + startX) * 4, data + (size_t)row * width * 4, (size_t)width * 4);
}
