/*
 * Lets touches paint into a per-object RGBA32 copy of a mesh's texture, keeping a CPU byte buffer
 * and sending the changed rectangle to a native plugin once per frame. The touch entry points
 * OnTouch, OnTouching and OnRelease take a touch id and a texel point, and either stamp at that
 * point or fill the gap from the touch's previous point. DrawOnTexelPoint crops the stamp and the
 * target region, applies the current mode (draw over, stamp, rainbow, cut out, restore) into
 * texturePixels and widens a dirty rectangle. LateUpdate then copies that rectangle out and hands
 * it, with the texture's native pointer, to AddTextureChange. A texture and stamp must be set up
 * through Start or Initialize before touches arrive, because drawing reads newTexture and the
 * stamp sizes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using EasyEditor;
using IxlaZo.EasyEditor;
using UnityEngine;

namespace ZenvoRix {

    [RequireComponent(typeof(MeshCollider))]
    public class TextureDrawer : MonoBehaviour {

        #region Private Fields
        [Comment("The name of the texture as specified by used shader (_MainTex most of time).")]
        [SerializeField] private string textureName = "_MainTex";
        /// <summary>
        /// When false, draw-over and rainbow leave fully transparent target pixels unpainted in
        /// overwrite mode, and keep the target alpha unchanged when blending.
        /// </summary>
        [SerializeField] private bool drawOnEmpty = true;

        [Inspector(group = "Basic Settings")]
        [SerializeField] private DrawingType drawingType;

        [SerializeField] private Texture2D initTexture;
        private int textureWidth;
        private int textureHeight;

        [SerializeField] private Texture2D stampTexture;
        private int stampWidth;
        private int stampHeight;

        [SerializeField] private bool useCustomColor;
        [Visibility("useCustomColor", true)]
        [SerializeField] private Color customColor;
        /// <summary>
        /// Byte copies of customColor's channels, filled by Awake, Initialize and UseCustomColor;
        /// the per-pixel loops use these instead of customColor.
        /// </summary>
        private byte customR;
        private byte customG;
        private byte customB;

        [Inspector(group = "Advanced Settings")]
        [SerializeField] private bool drawLine = true;

        [SerializeField] private bool alphaBlend = true;
        [Comment("Select if drawing on empty texture to improve performance.")]
        [SerializeField] private bool emptyTexture = true;

        /// <summary>
        /// Number of stamp applications since the last ProcessDrawQueue; a nonzero value means the
        /// dirty bounds below hold pending changes.
        /// </summary>
        private int drawChanges;

        private Texture2D newTexture;

        /// <summary>
        /// Last texel point per touch id, used to join successive drag positions; entries are
        /// removed on release.
        /// </summary>
        private Dictionary<int, Vector2> lastTexelPoints;

        private MeshCollider myCollider;
        /// <summary>
        /// RGBA32 bytes of initTexture, read on first Restore use; the source Restore blends back
        /// toward.
        /// </summary>
        private byte[] originalTexturePixels;
        /// <summary>
        /// CPU copy of newTexture's raw bytes, four per pixel, row by row; every drawing mode
        /// writes here and ProcessDrawQueue uploads from it.
        /// </summary>
        private byte[] texturePixels;
        private byte[] stampPixels;
        private float rainbowPercentage;

        /// <summary>
        /// Bounds of the top-left corners of stamps drawn since the last upload; the MaxValue and 0
        /// starting values let the first draw set both ends through the min/max checks.
        /// </summary>
        private int smallX = int.MaxValue;
        private int smallY = int.MaxValue;
        private int bigX;
        private int bigY;
        private int totalWidth;
        private int totalHeight;
        /// <summary>
        /// Scratch fields reassigned by BytesToColor and GetSubBytes; each call allocates a fresh
        /// array, so earlier results stay valid.
        /// </summary>
        private Color[] colors;
        private byte[] bytes;

        #endregion

        #region Native

        /// <summary>
        /// Native entry point in the PaintingPlugin library; it receives the texture's native
        /// pointer and a packed RGBA block of width × height pixels whose corner is at (startX,
        /// startY).
        /// </summary>
        [DllImport("PaintingPlugin")]
        private static extern void AddTextureChange(IntPtr texturePtr, byte[] data, int startX, int startY, int width, int height);

        #endregion
        #region Public Fields

        /// <summary>
        /// Static settings shared by all drawers; each drawer's Awake overwrites them with its own
        /// serialized copies below, so the last drawer to wake decides their values.
        /// </summary>
        public static MultiTextureQuality MultiTextureQuality = MultiTextureQuality.Off;
        public static Camera CameraToUse;
        /// <summary>
        /// Counts drawers between Awake and OnDestroy, including edit-mode instances because it is
        /// incremented before the play-mode check; CameraToUse is cleared when it drops to zero.
        /// </summary>
        private static int liveDrawers;

        [HideInInspector] [SerializeField] private MultiTextureQuality _multiTextureQuality;
        [HideInInspector] [SerializeField] private Camera _cameraToUse;

        #endregion

        #region Event Functions

        private void Awake() {
            liveDrawers++;
            if (!Application.isPlaying) {
                return;
            }

            if (PaintingRaycaster.Instance == null) {
                Debug.Log("PaintingManager had problems instantiating.");
            }

            PaintingRaycaster.Subscribe(this);

            this.myCollider = GetComponent<MeshCollider>();
            if (!myCollider) {
                Debug.Log("You forgot about Mesh Collider :(, adding one...");
                myCollider = gameObject.AddComponent<MeshCollider>() as MeshCollider;
            }
            // Channels are scaled by 256 and clamped, so 1.0 maps to 255 (256 clamped) and 0.5
            // maps to 128.
            customR = ClampByte(customColor.r * 256);
            customG = ClampByte(customColor.g * 256);
            customB = ClampByte(customColor.b * 256);

            lastTexelPoints = new Dictionary<int, Vector2>();

            MultiTextureQuality = _multiTextureQuality;
            CameraToUse = _cameraToUse;
            if (CameraToUse == null)
                CameraToUse = Camera.main;
        }

        private void Start() {
            if (!Application.isPlaying) {
                return;
            }

            // The working texture comes from initTexture or, failing that, from the material's
            // current texture under textureName, which must be a Texture2D for the cast to
            // succeed.
            if (initTexture != null) {
                SetUpTexture(initTexture);
            } else {
                SetUpTexture((Texture2D) GetComponent<Renderer>().material.GetTexture(textureName));
                Debug.Log("No initTexture specified, using " + textureName + " from current Material.");
            }

            // Without a stamp, stampWidth and stampHeight stay 0 and stampPixels stays null until
            // SetUpStamp is called.
            if (stampTexture != null) {
                SetUpStamp(stampTexture);
            } else {
                Debug.LogError("No stamp specified :(");
            }
        }

        /// <summary>
        /// Runs after every Update call, so all stamps drawn this frame reach the texture through a
        /// single AddTextureChange call.
        /// </summary>
        private void LateUpdate() {
            ProcessDrawQueue();
        }

        private void OnDestroy() {
            texturePixels = null;
            originalTexturePixels = null;
            stampPixels = null;
            // The preloaded list is static, so only this drawer's texture is taken out of it.
            preloadedTextures.Remove(newTexture);
            // newTexture is created at runtime for this drawer, so it is destroyed with it.
            Destroy(newTexture);
            liveDrawers--;
            if (liveDrawers <= 0)
                CameraToUse = null;
            PaintingRaycaster.Unsubscribe(this);
        }

        #endregion
        #region Public Methods

        private static List<Texture2D> preloadedTextures = new List<Texture2D>();

        /// <summary>
        /// Makes a linear RGBA32 copy without mipmaps ahead of time and keeps it in the static
        /// list, so that the Initialize overload taking the returned native pointer can find it
        /// later; the entry stays until the drawer using it is destroyed.
        /// </summary>
        public static IntPtr PreloadTexture(Texture2D texture) {
            Texture2D newTexture = new Texture2D(texture.width, texture.height, TextureFormat.RGBA32, false, true);
            newTexture.wrapMode = TextureWrapMode.Repeat;
            newTexture.SetPixels(texture.GetPixels());
            newTexture.Apply();

            preloadedTextures.Add(newTexture);
            return newTexture.GetNativeTexturePtr();
        }

        /// <summary>
        /// Configures a drawer from code, then builds the working texture and reads the stamp
        /// immediately. A null customColor leaves the custom-color state as it was, and alphaBlend
        /// and emptyTexture default to false here.
        /// </summary>
        public void Initialize(Texture2D texture, Texture2D stamp, DrawingType state = DrawingType.DrawOver, Color? customColor = null, bool drawOnEmpty = true, bool alphaBlend = false, bool emptyTexture = false, string textureName = "_MainTex") {
            this.initTexture = texture;
            this.stampTexture = stamp;

            this.drawingType = state;
            if (customColor != null) {
                this.useCustomColor = true;
                this.customColor = (Color) customColor;
                this.customR = ClampByte(((Color) customColor).r * 256);
                this.customG = ClampByte(((Color) customColor).g * 256);
                this.customB = ClampByte(((Color) customColor).b * 256);
            }
            this.drawOnEmpty = drawOnEmpty;
            this.alphaBlend = alphaBlend;
            this.emptyTexture = emptyTexture;
            this.textureName = textureName;

            SetUpTexture(initTexture);
            SetUpStamp(stampTexture);
        }

        /// <summary>
        /// Same as the overload above, but reuses a texture made by PreloadTexture, found by its
        /// native pointer; texture still supplies the dimensions and the original pixels for
        /// Restore.
        /// </summary>
        public void Initialize(Texture2D texture, Texture2D stamp, IntPtr preloadedPointer, DrawingType state = DrawingType.DrawOver, Color? customColor = null, bool drawOnEmpty = true, bool alphaBlend = false, bool emptyTexture = false, string textureName = "_MainTex") {
            this.initTexture = texture;
            this.stampTexture = stamp;

            this.drawingType = state;
            if (customColor != null) {
                this.useCustomColor = true;
                this.customColor = (Color) customColor;
                this.customR = ClampByte(((Color) customColor).r * 256);
                this.customG = ClampByte(((Color) customColor).g * 256);
                this.customB = ClampByte(((Color) customColor).b * 256);
            }
            this.drawOnEmpty = drawOnEmpty;
            this.alphaBlend = alphaBlend;
            this.emptyTexture = emptyTexture;
            this.textureName = textureName;

            SetUpTexture(initTexture, preloadedPointer);
            SetUpStamp(stampTexture);
        }

        public DrawingType DrawingType {
            get { return drawingType; }
            set { drawingType = value; }
        }

        public Vector2 TextureDimensions {
            get { return new Vector2(textureWidth, textureHeight); }
        }

        public Vector2 StampDimensions {
            get { return new Vector2(stampWidth, stampHeight); }
        }

        public bool DrawOnEmpty {
            get { return drawOnEmpty; }
            set { drawOnEmpty = value; }
        }

        public bool AlphaBlend {
            get { return alphaBlend; }
            set { alphaBlend = value; }
        }

        /// <summary>
        /// Switching off keeps the stored colour for later reuse; a null colour only changes the
        /// flag.
        /// </summary>
        public void UseCustomColor(bool useCustomColor, Color? customColor = null) {
            this.useCustomColor = useCustomColor;
            if (customColor != null) {
                this.customColor = (Color) customColor;
                this.customR = ClampByte(this.customColor.r * 256);
                this.customG = ClampByte(this.customColor.g * 256);
                this.customB = ClampByte(this.customColor.b * 256);
            }
        }

        /// <summary>
        /// Builds a new texture from the CPU buffer, so it includes draws not yet uploaded this
        /// frame; the caller owns the returned texture.
        /// </summary>
        public Texture2D GetCurrentTexture() {
            Texture2D output = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false, true);
            if (texturePixels == null) {
                texturePixels = newTexture.GetRawTextureData();
            }
            output.LoadRawTextureData(this.texturePixels);
            output.Apply();
            return output;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Makes a fresh linear RGBA32 copy (no mipmaps, repeat wrap) and assigns it to this
        /// renderer's own material instance under textureName. Both byte buffers are cleared, so
        /// the next draw reads them again from the new texture and its source.
        /// </summary>
        public Texture2D SetUpTexture(Texture2D texture) {
            this.initTexture = texture;
            texturePixels = null;
            originalTexturePixels = null;
            textureWidth = texture.width;
            textureHeight = texture.height;
            newTexture = new Texture2D(textureWidth, textureHeight, TextureFormat.RGBA32, false, true);
            newTexture.wrapMode = TextureWrapMode.Repeat;
            newTexture.SetPixels(texture.GetPixels());
            newTexture.Apply();
            GetComponent<Renderer>().material.SetTexture(this.textureName, newTexture);
            return newTexture;
        }

        /// <summary>
        /// preloadedPointer must be one returned by PreloadTexture that is still in the list, since
        /// Find yields null otherwise. Unlike the other overload, both byte buffers are read here
        /// straight away.
        /// </summary>
        public Texture2D SetUpTexture(Texture2D texture, IntPtr preloadedPointer) {
            this.initTexture = texture;
            this.originalTexturePixels = GetOriginalTexturePixels();
            textureWidth = texture.width;
            textureHeight = texture.height;

            newTexture = preloadedTextures.Find(tex => tex.GetNativeTexturePtr() == preloadedPointer);
            texturePixels = newTexture.GetRawTextureData();
            GetComponent<Renderer>().material.SetTexture(this.textureName, newTexture);
            return newTexture;
        }

        /// <summary>
        /// The blend loops read these raw bytes as four per pixel with alpha fourth, so the stamp
        /// needs to be stored as uncompressed RGBA32.
        /// </summary>
        public void SetUpStamp(Texture2D newStamp) {
            this.stampTexture = newStamp;
            stampWidth = stampTexture.width;
            stampHeight = stampTexture.height;
            stampPixels = stampTexture.GetRawTextureData();
        }

        /// <summary>
        /// Start of a touch: stamps once at the point in every mode, then records it as the touch's
        /// last point, replacing any leftover entry for a reused id.
        /// </summary>
        public void OnTouch(int touchId, Vector2 texelPoint) {
            DrawOnTexelPoint(texelPoint);

            if (lastTexelPoints.ContainsKey(touchId)) {
                lastTexelPoints[touchId] = texelPoint;
            } else {
                lastTexelPoints.Add(touchId, texelPoint);
            }
        }

        /// <summary>
        /// Drag update. Stamp mode ignores drags, so each touch leaves one imprint. A point equal
        /// to the last one is skipped; otherwise the gap is filled with a line when drawLine is
        /// set. An id with no recorded point stamps once and starts being tracked.
        /// </summary>
        public void OnTouching(int touchId, Vector2 texelPoint) {
            if (drawingType != DrawingType.Stamp){
                Vector2 lastPoint;
                if (lastTexelPoints.TryGetValue(touchId, out lastPoint)) {
                    if (lastPoint == texelPoint)
                        return;
                    if (drawLine) {
                        DrawTexelPointsInLine(lastPoint, texelPoint);
                    } else {
                        DrawOnTexelPoint(texelPoint);
                    }
                    lastTexelPoints[touchId] = texelPoint;
                } else {
                    DrawOnTexelPoint(texelPoint);
                    lastTexelPoints.Add(touchId, texelPoint);
                }
            }
        }

        /// <summary>
        /// Forgets the touch, so a later touch reusing the id does not draw a line from this one's
        /// last point.
        /// </summary>
        public void OnRelease(int touchId, Vector2? texelPoint = null) {
            lastTexelPoints.Remove(touchId);
        }

        private void DrawOnTexelPoint(Vector2 texelPoint) {

            // Restore with emptyTexture ignores the point: the whole original image is copied back
            // and the dirty bounds are set to the full texture, which ProcessDrawQueue then clamps
            // to textureWidth × textureHeight.
            if (drawingType == DrawingType.Restore && emptyTexture) {

                if (originalTexturePixels == null) {
                    this.originalTexturePixels = GetOriginalTexturePixels();
                }
                if (texturePixels == null) {
                    texturePixels = newTexture.GetRawTextureData();
                }

                // Passing the original bytes as current, with width 0, makes ProcessRestore's
                // emptyTexture branch copy every pixel to its own offset in texturePixels.
                ProcessRestore(null, originalTexturePixels, null, 0, 0, 0, 0);

                smallX = 0;
                smallY = 0;
                bigY = textureHeight;
                bigX = textureWidth;
                drawChanges++;

                return;
            }

            // The point is the stamp's centre; the blocks below turn it into the top-left texel of
            // the target region (startX, startY) and the first visible stamp column and row
            // (stampStartX, stampStartY) when the stamp overhangs the low edge.
            int posX = (int) texelPoint.x;
            int posY = (int) texelPoint.y;

            //horizontal clamp
            int stampStartX;
            int startX;
            // With stampWidth 32: posX 10 is under 16, so stampStartX = 6, startX = 0 and the
            // stamp's first 6 columns are skipped; posX 100 gives startX 84 and stampStartX 0.
            if (posX < stampWidth * 0.5f) {
                stampStartX = (int) (stampWidth / 2) - posX;
                posX = 0;
                startX = 0;
            } else {
                stampStartX = 0;
                posX -= (int) (stampWidth / 2);
                startX = posX;
            }

            //vetical clamp
            int stampStartY;
            int startY;
            if (posY < stampHeight * 0.5f) {
                stampStartY = (int) (stampHeight / 2) - posY;
                posY = 0;
                startY = 0;
            } else {
                stampStartY = 0;
                posY -= (int) (stampHeight / 2);
                startY = posY;
            }

            //Calculate stamp intersection
            int visibleStampWidth = Mathf.Clamp(stampWidth - stampStartX + posX, 0, textureWidth) - posX;
            int visibleStampHeight = Mathf.Clamp(stampHeight - stampStartY + posY, 0, textureHeight) - posY;

            // Buffers are read on first use because SetUpTexture clears them.
            if (texturePixels == null) {
                texturePixels = newTexture.GetRawTextureData();
            }
            if (stampPixels == null) {
                stampPixels = stampTexture.GetRawTextureData();
            }

            // Both crops have the same dimensions, so offset i addresses the same pixel in each.
            // When the visible region equals the full texture size, GetSubBytes returns the live
            // buffer itself rather than a copy.
            byte[] currentStampPixels = GetSubBytes(stampPixels, stampStartX, stampStartY, visibleStampWidth, visibleStampHeight, stampWidth, stampHeight);
            var croppedTexturePixels = GetSubBytes(texturePixels, startX, startY, visibleStampWidth, visibleStampHeight, textureWidth, textureHeight);
            switch (drawingType) {

                case DrawingType.DrawOver:

                    ProcessDrawover(croppedTexturePixels, currentStampPixels, startX, startY, visibleStampWidth, visibleStampHeight);
                    break;

                // Stamp uses the same pixel rule as DrawOver; it differs only in OnTouching
                // ignoring drags.
                case DrawingType.Stamp:

                    ProcessDrawover(croppedTexturePixels, currentStampPixels, startX, startY, visibleStampWidth, visibleStampHeight);
                    break;

                case DrawingType.Rainbow:

                    ProcessRainbow(croppedTexturePixels, currentStampPixels, startX, startY, visibleStampWidth, visibleStampHeight);
                    break;

                case DrawingType.CutOut:

                    ProcessCutout(croppedTexturePixels, currentStampPixels, startX, startY, visibleStampWidth, visibleStampHeight);
                    break;

                case DrawingType.Restore:

                    if (originalTexturePixels == null) {
                        this.originalTexturePixels = GetOriginalTexturePixels();
                    }

                    // Restore works on three aligned blocks of the same rectangle: original image,
                    // current image and stamp.
                    byte[] currentOriginalTexture = GetSubBytes(originalTexturePixels, startX, startY, visibleStampWidth, visibleStampHeight, textureWidth, textureHeight);

                    ProcessRestore(currentOriginalTexture, croppedTexturePixels, currentStampPixels, startX, startY, visibleStampWidth, visibleStampHeight);

                    break;
            }

            // Only the corner is tracked here; ProcessDrawQueue adds the stamp size to reach the
            // far edge.
            if (posX < smallX)
                smallX = posX;
            if (posX > bigX)
                bigX = posX;
            if (posY < smallY)
                smallY = posY;
            if (posY > bigY)
                bigY = posY;

            drawChanges++;
        }

        /// <summary>
        /// Uploads one rectangle covering every stamp since the last call. Example: smallX 10, bigX
        /// 50, stampWidth 32 and textureWidth 128 give totalWidth = Clamp(72, 0, 118) = 72 columns
        /// from x = 10; the upper bound keeps the block inside the texture. Afterwards the bounds
        /// return to their starting values.
        /// </summary>
        private void ProcessDrawQueue() {
            if (drawChanges > 0) {
                totalWidth = Mathf.Clamp(bigX - smallX + stampWidth, 0, textureWidth - smallX);
                totalHeight = Mathf.Clamp(bigY - smallY + stampHeight, 0, textureHeight - smallY);

                var croppedTex = GetSubBytes(texturePixels, smallX, smallY, totalWidth, totalHeight, textureWidth, textureHeight);
                AddTextureChange(newTexture.GetNativeTexturePtr(), croppedTex, smallX, smallY, totalWidth, totalHeight);
                smallX = int.MaxValue;
                smallY = int.MaxValue;
                bigX = 0;
                bigY = 0;
                drawChanges = 0;
            }
        }

        /// <summary>
        /// Erases under the stamp. orig here is the current texture crop, so colour stays and only
        /// alpha drops: by the stamp's alpha with alphaBlend (200 - 80 = 120, floored at 0), or to
        /// 0 without it. Stamp pixels with alpha 0 leave the target untouched.
        /// </summary>
        private void ProcessCutout(byte[] orig, byte[] stamp, int posX, int posY, int width, int height) {
            // index walks the full texture buffer in step with i over the crop; after width pixels
            // it skips the (textureWidth - width) pixels outside the rectangle. E.g. startX 84,
            // startY 2, textureWidth 128 starts at 84*4 + 2*512 = 1360. The other Process methods
            // step the same way.
            int index = posX * 4 + posY * textureWidth * 4;
            int w = 0;
            for (int i = 0; i < orig.Length; i += 4) {
                if (stamp[i + 3] > 0) {

                    texturePixels[index] = orig[i];
                    texturePixels[index + 1] = orig[i + 1];
                    texturePixels[index + 2] = orig[i + 2];

                    if (alphaBlend) {
                        texturePixels[index + 3] = ClampByte(orig[i + 3] - stamp[i + 3]);
                    } else
                        texturePixels[index + 3] = 0;
                }

                w++;
                index += 4;
                if (w >= width) {
                    w = 0;
                    index += (textureWidth - width) * 4;
                }
            }
        }

        /// <summary>
        /// Reciprocal of 255, used to normalise byte products and byte values.
        /// </summary>
        private const float colorTemp = 1 / 255f;

        private void ProcessDrawover(byte[] orig, byte[] stamp, int posX, int posY, int width, int height) {
            int index = posX * 4 + posY * textureWidth * 4;
            int w = 0;
            for (int i = 0; i < orig.Length; i += 4) {
                if (stamp[i + 3] > 0) {

                    if (alphaBlend) {
                        int topAlpha = stamp[i + 3];
                        int bottomAlpha = 255 - topAlpha;

                        // Weighted mix over 255: with stamp alpha 128, source 200 and target 100,
                        // (200*128 + 100*127) / 255 = 38300 / 255 ≈ 150. The source is the custom
                        // colour's bytes when useCustomColor is set, otherwise the stamp's own
                        // colour.
                        int r2 = orig[i] * bottomAlpha;
                        int g2 = orig[i + 1] * bottomAlpha;
                        int b2 = orig[i + 2] * bottomAlpha;

                        //ALPHA BLEND
                        if (useCustomColor) {
                            int r1 = (customR) * topAlpha;
                            int g1 = (customG) * topAlpha;
                            int b1 = (customB) * topAlpha;

                            texturePixels[index] = (byte) ((r1 + r2) * colorTemp);
                            texturePixels[index + 1] = (byte) ((g1 + g2) * colorTemp);
                            texturePixels[index + 2] = (byte) ((b1 + b2) * colorTemp);
                        } else {
                            int r1 = stamp[i] * topAlpha;
                            int g1 = stamp[i + 1] * topAlpha;
                            int b1 = stamp[i + 2] * topAlpha;

                            texturePixels[index] = (byte) ((r1 + r2) * colorTemp);
                            texturePixels[index + 1] = (byte) ((g1 + g2) * colorTemp);
                            texturePixels[index + 2] = (byte) ((b1 + b2) * colorTemp);
                        }
                        // Blended alpha is the stamp and target alpha added and capped at 255, so
                        // repeated strokes build up opacity; with drawOnEmpty off the target keeps
                        // its alpha.
                        if (drawOnEmpty) {
                            int av = (stamp[i + 3] + orig[i + 3]);
                            if (av < 0) av = 0;
                            if (av > 255) av = 255;
                            texturePixels[index + 3] = (byte) av;

                        } else {
                            texturePixels[index + 3] = orig[i + 3];
                        }

                    } else {
                        // Without blending, any stamp pixel with alpha above 0 overwrites the
                        // target fully opaque, but only on pixels already visible unless
                        // drawOnEmpty is set.
                        if ((orig[i + 3] > 0) || drawOnEmpty) {
                            //OVERWRITE
                            if (useCustomColor) {

                                texturePixels[index] = customR;
                                texturePixels[index + 1] = customG;
                                texturePixels[index + 2] = customB;

                            } else {

                                texturePixels[index] = stamp[i];
                                texturePixels[index + 1] = stamp[i + 1];
                                texturePixels[index + 2] = stamp[i + 2];

                            }
                            texturePixels[index + 3] = 255;
                        }
                    }
                }

                w++;
                index += 4;
                if (w >= width) {
                    w = 0;
                    index += (textureWidth - width) * 4;
                }
            }
        }

        /// <summary>
        /// One hue is taken per call, so the whole stamp gets a single colour and the hue advances
        /// by Time.deltaTime for every stamped point, including each of a line's five points within
        /// one frame.
        /// </summary>
        private void ProcessRainbow(byte[] orig, byte[] stamp, int posX, int posY, int width, int height) {
            Color rainbow = GetRainbowColors(Time.deltaTime);
            int index = posX * 4 + posY * textureWidth * 4;
            int w = 0;
            for (int i = 0; i < orig.Length; i += 4) {
                // Scaled by 256 and clamped, as for the custom colour.
                byte r1 = ClampByte(rainbow.r * 256);
                byte g1 = ClampByte(rainbow.g * 256);
                byte b1 = ClampByte(rainbow.b * 256);

                // Blending covers every pixel of the crop: stamp alpha 0 gives xtop 0 and keeps
                // the old colour, alpha 255 gives pure rainbow.
                if (alphaBlend) {
                    float xtop = stamp[i + 3] * colorTemp;
                    float xbot = 1 - xtop;
                    texturePixels[index] = (byte) (r1 * xtop + orig[i] * xbot);
                    texturePixels[index + 1] = (byte) (g1 * xtop + orig[i + 1] * xbot);
                    texturePixels[index + 2] = (byte) (b1 * xtop + orig[i + 2] * xbot);

                    if (drawOnEmpty) {
                        texturePixels[index + 3] = ClampByte(stamp[i + 3] + orig[i + 3]);
                    } else {
                        texturePixels[index + 3] = orig[i + 3];
                    }
                } else {
                    if (stamp[i + 3] > 0 && (orig[i + 3] > 0 || drawOnEmpty)) {
                        texturePixels[index] = r1;
                        texturePixels[index + 1] = g1;
                        texturePixels[index + 2] = b1;

                        texturePixels[index + 3] = 255;
                    } else {
                        texturePixels[index] = orig[i];
                        texturePixels[index + 1] = orig[i + 1];
                        texturePixels[index + 2] = orig[i + 2];

                        texturePixels[index + 3] = orig[i + 3];
                    }
                }

                w++;
                index += 4;
                if (w >= width) {
                    w = 0;
                    index += (textureWidth - width) * 4;
                }
            }
        }

        /// <summary>
        /// Blends the original image back over the current one by stamp alpha: alpha 255 gives xtop
        /// 1 and the original pixel, alpha 51 gives 20% original. With emptyTexture, current is the
        /// whole original buffer and is copied to its own offsets, ignoring the stamp, the position
        /// and orig.
        /// </summary>
        private void ProcessRestore(byte[] orig, byte[] current, byte[] stamp, int posX, int posY, int width, int height) {
            int index = posX * 4 + posY * textureWidth * 4;
            int w = 0;
            for (int i = 0; i < current.Length; i += 4) {
                if (emptyTexture) {
                    texturePixels[i] = current[i];
                    texturePixels[i + 1] = current[i + 1];
                    texturePixels[i + 2] = current[i + 2];
                    texturePixels[i + 3] = current[i + 3];
                } else if (stamp[i + 3] > 0) {
                    float xtop = stamp[i + 3] * colorTemp;
                    float xbot = 1 - xtop;
                    texturePixels[index] = ClampByte(orig[i] * xtop + current[i] * xbot);
                    texturePixels[index + 1] = ClampByte(orig[i + 1] * xtop + current[i + 1] * xbot);
                    texturePixels[index + 2] = ClampByte(orig[i + 2] * xtop + current[i + 2] * xbot);

                    if (alphaBlend) {
                        texturePixels[index + 3] = ClampByte(orig[i + 3] * xtop + current[i + 3] * xbot);
                    } else {
                        // Without alphaBlend the colour is still mixed, but the pixel takes the
                        // original alpha outright.
                        texturePixels[index + 3] = orig[i + 3];
                    }
                }

                w++;
                index += 4;
                if (w >= width) {
                    w = 0;
                    index += (textureWidth - width) * 4;
                }
            }
        }

        /// <summary>
        /// Fills a drag with 5 evenly spaced stamps whatever the distance, leaving out start and
        /// ending exactly at end: (0,0) to (10,5) stamps (2,1), (4,2), (6,3), (8,4), (10,5).
        /// </summary>
        private void DrawTexelPointsInLine(Vector2 start, Vector2 end) {
            int num = 5;
            float x = (end.x - start.x);
            float y = (end.y - start.y);
            x /= num;
            y /= num;
            float x2;
            float y2;
            for (int i = 0; i < num; i++) {
                x2 = start.x + x * (i + 1);
                y2 = start.y + y * (i + 1);
                DrawOnTexelPoint(new Vector2(x2, y2));
            }
        }

        /// <summary>
        /// Each four-byte group becomes one Color with channels scaled by 1/255; the result is also
        /// kept in the colors field.
        /// </summary>
        private Color[] BytesToColor(byte[] bytes) {
            int i = bytes.Length / 4;
            colors = new Color[i];
            for (int j = 0; j < i; j++)
                colors[j] = new Color(bytes[j * 4] * colorTemp, bytes[j * 4 + 1] * colorTemp, bytes[j * 4 + 2] * colorTemp, bytes[j * 4 + 3] * colorTemp);
            return colors;
        }

        /// <summary>
        /// Copies a width × height block at (posX, posY) from a four-byte-per-pixel image
        /// fullTexWidth wide into a packed array, skipping (fullTexWidth - width) pixels at each
        /// row end. Example: posX 2, posY 1, width 3, fullTexWidth 10 starts at byte 48 and jumps
        /// 28 bytes after every 3 pixels. A block the size of the whole image returns the source
        /// array itself.
        /// </summary>
        private byte[] GetSubBytes(byte[] fullTexture, int posX, int posY, int width, int height, int fullTexWidth, int fullTexHeight) {

            if (width == fullTexWidth && height == fullTexHeight) {
                return fullTexture;
            }

            int size = width * height * 4;
            bytes = new byte[size];
            int start = posX * 4 + posY * fullTexWidth * 4;
            // end is the first byte of the block's last pixel, so the inclusive loop stops right
            // after copying it.
            int end = (posX + width - 1) * 4 + (posY + height - 1) * fullTexWidth * 4;
            int w = 0;
            int j = 0;
            for (int i = start; i <= end; i += 4) {
                bytes[j] = fullTexture[i];
                bytes[j + 1] = fullTexture[i + 1];
                bytes[j + 2] = fullTexture[i + 2];
                bytes[j + 3] = fullTexture[i + 3];

                j += 4;

                w++;
                if (w >= width) {
                    w = 0;
                    i += (fullTexWidth - width) * 4;
                }
            }
            return bytes;
        }

        /// <summary>
        /// Advances the hue fraction by timeAdd and wraps it into 0..1 (1.25 becomes 0.25), so one
        /// full cycle takes a second of accumulated deltaTime; FromAhsb gets alpha 255, the
        /// fraction × 360 and the fixed values 1 and 0.5.
        /// </summary>
        private Color GetRainbowColors(float timeAdd) {
            rainbowPercentage += timeAdd * 1;
            if (rainbowPercentage > 1)
                rainbowPercentage %= 1;
            return HSBColorModel.FromAhsb(255, rainbowPercentage * 360, 1, 0.5f);
        }

        /// <summary>
        /// Saturates to 0..255; the int overload takes sums and differences of bytes, e.g. cutout
        /// alpha 80 - 200 = -120 becomes 0.
        /// </summary>
        private byte ClampByte(int value) {
            if (value < 0)
                return 0;
            if (value > 255)
                return 255;
            return (byte) value;
        }

        /// <summary>
        /// Reads initTexture rather than newTexture, so the result ignores all drawing; bytes come
        /// out in r, g, b, a order, four per pixel, matching the layout of texturePixels.
        /// </summary>
        private byte[] GetOriginalTexturePixels() {
            // Read as Color32 so the bytes are RGBA32 whatever the import format is.
            Color32[] pixels = initTexture.GetPixels32();
            byte[] raw = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++) {
                raw[i * 4] = pixels[i].r;
                raw[i * 4 + 1] = pixels[i].g;
                raw[i * 4 + 2] = pixels[i].b;
                raw[i * 4 + 3] = pixels[i].a;
            }
            return raw;
        }

        /// <summary>
        /// Clamps, then truncates toward zero, so 127.9 becomes 127; the colour conversions pass
        /// channel × 256 here.
        /// </summary>
        private byte ClampByte(float value) {
            if (value < 0)
                return 0;
            if (value > 255)
                return 255;
            return (byte) value;
        }

        #endregion

    }

}
