/*
 * Drives an automatic blackboard drawing on one TextureDrawer, using the virtual finger id 100 in
 * place of real touches. A BlackBoardPictureDrag event with dragStatus On plays the eraser
 * animation, and each frame a small eraser stamp is pressed at the screen position of
 * eraserStartTrans. When that animation stops, Update sees the change through
 * isAnimatingInLastFrame. It then stamps a random sum, a word with one blanked letter, or a shape,
 * depending on the picture type. Finally it counts the material's _Progress from 1 down to 0 and
 * sends BlackBoardFinishPaint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;
using System;
using DRATEREX.Town.Core;

namespace DRATEREX.Town.Street
{
    public class AutoPaintPicture : SaveableObjectStatic
    {
        [SerializeField]
        private TextureDrawer textureDrawer;
        [SerializeField]
        private Transform paintPoint;
        [SerializeField]
        private Transform eraserStartTrans;
        [SerializeField]
        private Animation anima;
        [SerializeField]
        private Texture2D eraser;
        [SerializeField]
        private Texture2D guideTex;
        [SerializeField]
        private Texture2D smallEraser;
        [SerializeField]
        private Animation mathPictureEffectAnimation;
        [SerializeField]
        private string eraserSoundName;
        [SerializeField]
        private string drawSoundName;
        [SerializeField]
        private Color color;
        [SerializeField]
        private Texture2D[] resultArray;
        [SerializeField]
        private List<Texture2D> numberList;
        [SerializeField]
        private List<Texture2D> operatorList;
        [SerializeField]
        private Texture2D blankLetter;
        [SerializeField]
        private Texture2D[] otherShapeArray;

        [SerializeField]
        private Transform[] numberMathPaintPoint;
        [SerializeField]
        private Transform[] wordMathPaintPoint;

        /// <summary>
        /// One word for the word puzzle: letterList[0] is drawn on its own at
        /// wordMathPaintPoint[0], and the remaining entries are drawn in a row with one of them
        /// replaced by blankLetter.
        /// </summary>
        [Serializable]
        public class LetterData
        {
            public string word;
            public List<Texture2D> letterList;
        }

        public LetterData[] letterList;
        public float speed = 1.5f;
        /// <summary>
        /// Built in Awake from numberList and operatorList; RandomNumberMath takes its operand and
        /// operator textures from these through GetAny.
        /// </summary>
        private RandomList<Texture2D> numberRandomList;
        private RandomList<Texture2D> operatorRandomList;


        private Vector3 originalPaintPointVec;
        private Vector2 lastPosition = Vector2.zero;
        /// <summary>
        /// -1 means no sound has been started yet; PlaySound replaces it with the id returned by
        /// the sound player.
        /// </summary>
        private int soundID = -1;
        private DPTouch touch;
        private BlackBoardPictureParam pictureParam;
        private string animationStr;
        /// <summary>
        /// Set each frame that Animating runs, so the first Update that finds the animation stopped
        /// runs AnimateStop once and then clears it.
        /// </summary>
        private bool isAnimatingInLastFrame;
        private WeakDelegate<BlackBoardPictureParam> weakPicture;
        private BlackBoardPictureParam currentPicture;
        /// <summary>
        /// Shared material of the drawer's renderer; Update counts its _Progress float from 1 to 0
        /// after a picture is stamped.
        /// </summary>
        private Material drawCanvesMaterial;
        /// <summary>
        /// True from TryToPlayMathPicture until the frame in which drawProgressValue reaches 0.
        /// </summary>
        private bool canPaintMathPicture;
        private const string DRAW_MATERIAL_PROGRESS = "_Progress";
        private float drawProgressValue;
        private float addtime;
        #region getInvolvedTexturesDictionary
        /// <summary>
        /// Scratch values reused by GetinvolvedTexturesDictionary on every call instead of locals.
        /// </summary>
        private Ray ray;
        private RaycastHit[] infos;
        private TextureDrawer infoDrawer;
        private Vector2 texelPosition;
        #endregion
        private void Awake()
        {
            // The handler is wrapped with a weak reference to this component, and OnDestroy
            // removes it again.
            weakPicture = new WeakDelegate<BlackBoardPictureParam>(new WeakReference(this), BlackBoardPictureDrag);
            EventManager.instance.AddListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
            animationStr = "BlackboardEraser";
            originalPaintPointVec = paintPoint.position;
            touch = new DPTouch();
            // Because this is the shared material, every _Progress write affects all renderers
            // that use the same material.
            drawCanvesMaterial = textureDrawer.GetComponent<Renderer>().sharedMaterial;
            canPaintMathPicture = false;
            drawProgressValue = 1;
            // _Progress starts at 0, while drawProgressValue starts at 1; the latter is the value
            // Update counts down once a picture has been stamped.
            drawCanvesMaterial.SetFloat(DRAW_MATERIAL_PROGRESS, 0);
            numberRandomList = new RandomList<Texture2D>(numberList);
            operatorRandomList = new RandomList<Texture2D>(operatorList);
        }
        private void Start()
        {
            StartCoroutine(DelayInitBlackBoard());
        }

        IEnumerator DelayInitBlackBoard()
        {
            // Waits one frame, then stamps guideTex once at the paint point's starting position as
            // a first touch and releases finger 100.
            yield return null;
            // 显示导航图
            touch.fingerId = 100;
            touch.touchPosition = GetScreenPosition(originalPaintPointVec);
            textureDrawer.SetUpStamp(guideTex);
            textureDrawer.DrawingType = DrawingType.Stamp;
            textureDrawer.UseCustomColor(false);
            // firstTouch true makes GetinvolvedTexturesDictionary call OnTouch rather than
            // OnTouching.
            OnPaintPointMove(touch, true);
            textureDrawer.OnRelease(100);
        }
        public void Update()
        {
            // The stopped check comes first, so the frame after the animation ends runs
            // AnimateStop instead of another Animating.
            if (isAnimatingInLastFrame && !anima.isPlaying)
            {
                AnimateStop();
            }
            else if (anima.isPlaying)
            {
                Animating();
            }
            #region 画对勾或叉叉
            if (canPaintMathPicture)
            {
                addtime += Time.deltaTime;
                // The step is divided by the current value plus 0.01, so it grows as the value
                // falls. With a 0.02 s frame, 1.0 drops by about 0.006, but 0.1 drops by about
                // 0.055. While the value is positive the divisor stays above 0.01.
                drawProgressValue -= Time.deltaTime * 0.3f / (drawProgressValue + 0.01f);
                drawCanvesMaterial.SetFloat(DRAW_MATERIAL_PROGRESS, drawProgressValue);
                if (drawProgressValue <= 0)
                {
                    addtime = 0;
                    canPaintMathPicture = false;
                    EventManager.instance.SendEvent(EventDefineEnum.BlackBoardFinishPaint);

                    // The touch position is moved to the eraser's start point before finger 100 is
                    // released and the progress is reset to 1.
                    touch.touchPosition = GetScreenPosition(eraserStartTrans.position);
                    textureDrawer.OnRelease(100);
                    drawProgressValue = 1;
                    if (soundID > -1)
                    {
                        StopSound(soundID);
                    }
                }

            }
            #endregion
        }

        public void OnDestroy()
        {
            EventManager.instance.RemoveListener(EventDefineEnum.BlackBoardPictureDrag, weakPicture);
        }
        /// <summary>
        /// 使用大橡皮擦
        /// </summary>
        public void UseBigEraser()
        {
            // Stops the eraser animation, switches to Restore and touches finger 100 at texel (0,
            // 0). If Animating ran during that animation, isAnimatingInLastFrame is still set, so
            // the next Update runs AnimateStop and stamps a picture.
            anima.Stop(animationStr);
            textureDrawer.DrawingType = DrawingType.Restore;
            textureDrawer.OnTouch(100, Vector2.zero);
        }
        //----------------------------------------------------------------------被抓起来----------------------------
        private void BlackBoardPictureDrag(BlackBoardPictureParam mPictureParam)
        {
            // Only drag events with dragStatus On start the sequence; the parameter is kept so
            // AnimateStop can choose the picture type.
            if (mPictureParam.dragStatus == SwitchStatusEnum.On)
            {
                pictureParam = mPictureParam;
                this.EraserPlayAnimation();
            }
        }
        //----------------------------------------------------------------------播放大橡皮擦动画
        private void EraserPlayAnimation()
        {
            // The clip speed is read from the public speed field each time, so a change applies
            // from the next run.
            anima[this.animationStr].speed = this.speed;
            anima.Play(this.animationStr);

            this.PlaySound(this.eraserSoundName);

            touch.fingerId = 100;
            touch.touchPosition = GetScreenPosition(eraserStartTrans.position);

            // The small eraser stamp paints over in the serialized color; Animating then presses
            // it once per frame while the clip plays.
            textureDrawer.SetUpStamp(smallEraser);

            textureDrawer.DrawingType = DrawingType.DrawOver;
            textureDrawer.UseCustomColor(true, color);
        }

        private void Animating()
        {
            isAnimatingInLastFrame = true;
            touch.fingerId = 100;
            // The eraser transform's world position is converted to screen space every frame, so
            // the stamp follows wherever that transform is.
            touch.touchPosition = GetScreenPosition(eraserStartTrans.position);
            OnPaintPointMove(touch);
        }
        private void AnimateStop()
        {
            // The eraser sound is stopped and the draw sound started before the picture is
            // stamped.
            if (soundID > -1)
            {
                StopSound(soundID);
            }
            PlaySound(drawSoundName);
            isAnimatingInLastFrame = false;
            // pictureParam stays null until the first drag event; in that case nothing is stamped,
            // but the progress countdown still starts.
            if (pictureParam != null)
            {
                switch (pictureParam.ItemType)
                {
                    case PictureItemTypeEnum.NumberMath:
                        RandomNumberMath();
                        break;
                    case PictureItemTypeEnum.WordMath:
                        RandomMissLetter();
                        break;
                    case PictureItemTypeEnum.ShapeMath:
                        RandomShape();
                        break;
                    default:
                        break;
                }
            }
            this.TryToPlayMathPicture();
        }
        private void TryToPlayMathPicture()
        {
            // The material is fetched again from the renderer before _Progress is set back to 1.
            drawCanvesMaterial = textureDrawer.GetComponent<Renderer>().sharedMaterial;
            drawCanvesMaterial.SetFloat(DRAW_MATERIAL_PROGRESS, 1.0f);
            canPaintMathPicture = true;
            mathPictureEffectAnimation.Play("MathPictureEffect");
        }
        private void RandomNumberMath()
        {
            // Each number point gets one equation, laid out to the right in world units: operand
            // at +0, operator at +2.5, operand at +5 and resultArray[0] at +7.5.
            for (int i = 0; i < numberMathPaintPoint.Length; i++)
            {
                Vector3 position = numberMathPaintPoint[i].position;
                RestTextureDrawer(position, numberRandomList.GetAny());
                RestTextureDrawer(position + Vector3.right * 2.5f, operatorRandomList.GetAny());
                RestTextureDrawer(position + Vector3.right * 5.0f, numberRandomList.GetAny());
                RestTextureDrawer(position + Vector3.right * 7.5f, resultArray[0]);
            }
        }
        private void RandomMissLetter()
        {
            // Unity's integer Random.Range excludes the upper bound, so missIndex lies between 1
            // and count-1 and the first letter is never blanked.
            int wordIndex = UnityEngine.Random.Range(0, letterList.Length);
            int missIndex = UnityEngine.Random.Range(1, letterList[wordIndex].letterList.Count);
            int count = letterList[wordIndex].letterList.Count;
            // Centers the count-1 row letters on wordMathPaintPoint[1] with 2.2 spacing: for count
            // 4 the start offset is -2.2, so letters 1 to 3 land at -2.2, 0 and +2.2.
            Vector3 wordPos = wordMathPaintPoint[1].position + Vector3.right * ((-2.2f * (count - 2)) * 0.5f);
            for (int i = 1; i < count; i++)
            {
                Texture2D word = null;
                if (i == missIndex)
                {
                    word = blankLetter;
                }
                else
                {
                    word = letterList[wordIndex].letterList[i];
                }
                RestTextureDrawer(wordPos + Vector3.right * (2.2f * (i - 1)), word);
            }
            // Letter 0 is drawn on its own at wordMathPaintPoint[0], after the row.
            RestTextureDrawer(wordMathPaintPoint[0].position, letterList[wordIndex].letterList[0]);
        }
        private void RandomShape()
        {
            int index = UnityEngine.Random.Range(0, otherShapeArray.Length);
            // The shape is stamped at the paint point's position saved in Awake, not at where that
            // transform is now.
            RestTextureDrawer(originalPaintPointVec, otherShapeArray[index]);
        }

        private void RestTextureDrawer(Vector3 paintPosition, Texture2D mStamp)
        {
            touch.touchPosition = GetScreenPosition(paintPosition);
            // Finger 100 is released before the stamp changes, so each stamp starts a separate
            // touch sequence instead of continuing the previous one.
            textureDrawer.OnRelease(100);
            textureDrawer.SetUpStamp(mStamp);
            textureDrawer.DrawingType = DrawingType.DrawOver;
            textureDrawer.UseCustomColor(false);
            touch.fingerId = 100;
            // firstTouch is left false here, so every stamp goes through OnTouching.
            OnPaintPointMove(touch);
        }
        private Vector2 GetScreenPosition(Vector3 pos)
        {
            // Uses the scene's main camera; GetinvolvedTexturesDictionary later turns the screen
            // point back into a ray through TextureDrawer.CameraToUse.
            return LocalSceneManager.Instance.CameraController.MainCamera.WorldToScreenPoint(pos);
        }

        private void OnPaintPointMove(DPTouch touch, bool firstTouch = false)
        {
            // Only the virtual finger 100 is handled.
            if (touch.fingerId != 100)
            {
                return;
            }
            GetinvolvedTexturesDictionary(touch.touchPosition, touch.fingerId, firstTouch);
        }
        #region 声音
        private void StopSound(int soundID)
        {
            if (LocalSceneManager.Instance.SoundPlayer != null)
            {
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
            }
        }
        private void PlaySound(string mSoundName)
        {
            if (LocalSceneManager.Instance.SoundPlayer != null)
            {
                // The sound tracked in soundID is stopped before the new one starts, and only the
                // newest id is kept.
                LocalSceneManager.Instance.SoundPlayer.Stop(soundID);
                soundID = LocalSceneManager.Instance.SoundPlayer.Play(mSoundName, this.transform);
            }
        }
        #endregion
        /// <param name='touchPos'>
        /// Touch position.
        /// </param>
        /// <param name='fingerId'>
        /// Finger ID.
        /// </param>
        private void GetinvolvedTexturesDictionary(Vector2 touchPos, int fingerId, bool firstTouch)
        {
            // Takes the first hit whose transform name equals the drawer's name and scales its UV
            // to texels. For example, UV (0.5, 0.25) on a 512x256 texture gives texel (256, 64).
            ray = TextureDrawer.CameraToUse.ScreenPointToRay(touchPos);
            infos = Physics.RaycastAll(ray);

            foreach (RaycastHit raycastHit in infos)
            {
                if (raycastHit.transform.name.Equals(textureDrawer.name))
                {
                    infoDrawer = textureDrawer;
                    texelPosition = new Vector2(raycastHit.textureCoord.x, raycastHit.textureCoord.y);
                    texelPosition.x *= infoDrawer.TextureDimensions.x;
                    texelPosition.y *= infoDrawer.TextureDimensions.y;
                    if (firstTouch)
                    {
                        infoDrawer.OnTouch(fingerId, texelPosition);
                    }
                    else
                    {
                        infoDrawer.OnTouching(fingerId, texelPosition);
                    }

                    break;
                }
            }
        }
    }

}
