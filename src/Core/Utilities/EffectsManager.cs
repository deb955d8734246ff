/*
 * Plays pooled Spine click and level-up effects on interface elements, spawns particle effects at
 * world objects that are on screen, and shows money text and reward bursts. Awake builds the
 * spawner lookup, loads the Spine prefabs and registers them with EZPool under string keys, and
 * finds the UI camera. Start caches the main camera, so the world-effect methods need Start to
 * have run first. Each UI effect is taken from EZPool by key, centred in its parent, scaled,
 * played once on track 0 and handed back after half a second. World effects are placed at their
 * target plus the spawner's offset, can follow it, and are pooled again after the spawner's
 * lifetime.
 */
using UnityEngine;
using System.Collections;
using Spine.Unity;
using Spine;
using System.Collections.Generic;
using MelroNia;

namespace Core.Utilities
{
    /// <summary>
    /// 特效管理器
    /// </summary>
    public partial class EffectsManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until this component has awoken; if several instances
        /// exist, the last one to wake is kept.
        /// </summary>
        public static EffectsManager instance;

        public Canvas GameWorldCanvas;
        public GameObject BoomAward;
        public Canvas TopEffectCanvas;

        public GameObject TextPrefab;
        public ParticleSpawner[] ParticleSpawners;
        /// <summary>
        /// Filled in Awake from ParticleSpawners, keyed by each spawner's name; SpawnParticleEffect
        /// indexes it directly, so a ParticleName with no spawner throws KeyNotFoundException.
        /// </summary>
        Dictionary<ParticleName, ParticleSpawner> spawnersDic;

        public float floorDis = -20;    //射线碰撞检测平面的距离
        /// <summary>
        /// Assigned in Start, not Awake, so IsInView and SpawnParticleEffect throw if they are
        /// called from another object's Awake before this Start runs.
        /// </summary>
        UnityEngine.Camera mainCamera;
         [HideInInspector]
        public UnityEngine.Camera uiCamera;
        public float ShowPorpertyEFInterval = 0.5f;       //飘窗属性特效的频率
        public int maxEFNum = 10;                       //最大特效数量                 
        public bool canShowClick = true;

        void Awake()
        {
            instance = this;

            spawnersDic = new Dictionary<ParticleName, ParticleSpawner>();

            for (int i = 0; i < ParticleSpawners.Length; i++)
            {
                // On duplicate names the first spawner in the array wins and later ones are
                // ignored.
                if (!spawnersDic.ContainsKey(ParticleSpawners[i].name))
                {
                    spawnersDic.Add(ParticleSpawners[i].name, ParticleSpawners[i]);
                }
            }

            // Runs in Awake so the pool keys exist before any Show method asks EZPool for them.
            GetKingEffects();
        }
        [HideInInspector]
        public GameObject clickEF, clickEFBuild;

        GameObject propertyLvUpEF;
        GameObject iconLvUpEF;

        //UI点击特效缩放尺寸
        Vector3 uiStarEffectScale = new Vector3(0.55f, 0.55f, 0.55f);
        /// <summary>
        /// The build click uses its own scale field, so it can be tuned apart from the ordinary
        /// click, though both values are currently equal.
        /// </summary>
        Vector3 uiStarEffectScale_Build = new Vector3(0.55f, 0.55f, 0.55f);
        Vector3 uiStarEffectScale_Circle = Vector3.one;
        /// <summary>
        /// One cached WaitForSeconds is shared by every completion coroutine, so every UI effect is
        /// handed back after 0.5 s whatever its animation length.
        /// </summary>
        WaitForSeconds _waitForSeconds_UIStar = new WaitForSeconds(0.5f);

        void GetKingEffects()
        {
            //单次点击
            clickEF = Resources.Load<GameObject>("Effects/Spine_BtnClickCommon");
            // The same prefab is registered under the keys "UIStarEffect_Danji" and
            // "UIStarEffect_Lianji" with counts 3 and 5, so each key can be requested separately.
            MelroNia.EZPool.Instance.Regist("UIStarEffect_Danji", clickEF, 3, true);

            //长时间接-连击
            MelroNia.EZPool.Instance.Regist("UIStarEffect_Lianji", clickEF, 5, true);

            //建筑/装修/装饰-单次点击
            clickEFBuild = Resources.Load<GameObject>("Effects/Spine_BtnClickCommon");
            MelroNia.EZPool.Instance.Regist("UIStarEffect_Build", clickEFBuild, 5, true);

            //属性升级时的底状特效
            propertyLvUpEF = Resources.Load<GameObject>("Effects/Spine_PropertyCircle");
            MelroNia.EZPool.Instance.Regist("UICircleEffect", propertyLvUpEF, 5, true);

            //图标升级特效
            iconLvUpEF = Resources.Load<GameObject>("Effects/Spine_IconLvUp");
            MelroNia.EZPool.Instance.Regist("UIIconEffect", iconLvUpEF, 1, true);


            // FindObjectsOfType returns only active cameras, and IndexOf != -1 is a substring
            // match, so a camera named "MainUICamera" would also match.
            UnityEngine.Camera[] cams = GameObject.FindObjectsOfType<UnityEngine.Camera>();
            for (int i = 0; i < cams.Length; i++)
            {
                if (cams[i].name.IndexOf("UICamera") != -1)
                {
                    uiCamera = cams[i];
                    break;
                }
            }

        }

        void Start()
        {
            mainCamera = UnityEngine.Camera.main;
        }

        #region 仅在的相机视角内显示
        /// <summary>
        /// Margins are in viewport units: with width 0.1 a point passes for viewport x from -0.1 to
        /// 1.1. The dot test rejects points behind the camera, which WorldToViewportPoint still
        /// maps to mirrored x and y values.
        /// </summary>
        public bool IsInView(Vector3 worldPos, float width = 0, float height = 0)
        {
            Transform camTransform = mainCamera.transform;
            Vector2 viewPos = mainCamera.WorldToViewportPoint(worldPos);
            Vector3 dir = (worldPos - camTransform.position).normalized;
            float dot = Vector3.Dot(camTransform.forward, dir);
            if (dot > 0 && viewPos.x >= 0 - width && viewPos.x <= 1 + width && viewPos.y >= 0 - height && viewPos.y <= 1 + height)
                return true;
            else
                return false;
        }
        #endregion

        #region UI点击特效
        /// <summary>
        /// 在UI上显示-点击特效
        /// </summary>
        /// <param name="parent"></param>
        public void ShowUIStarEffect(RectTransform parent,bool isDanji=true)
        {
            // Only forwards; isDanji defaults to true, the single-click pool.
            ShowUIStarEffect_Spine(parent, isDanji);
        }

        /// <summary>
        /// 显示-建筑点击-动效
        /// </summary>
        /// <param name="parent"></param>
        public void ShowUIStarEffect_Build(RectTransform parent)
        {
            GameObject effect = MelroNia.EZPool.Instance.Create("UIStarEffect_Build");
            effect.transform.SetParent(parent, false);
            // rect.center centres the effect whatever the parent's pivot: a 100×50 rect with pivot
            // (0,0) spans (0,0) to (100,50), so the effect lands at (50,25).
            effect.transform.localPosition = parent.rect.center;
            _skeletonGraphicBuild = effect.GetComponent<SkeletonGraphic>();
            // Re-initializes the skeleton so that a reused pooled object starts its animation from
            // a fresh state.
            _skeletonGraphicBuild.Initialize(true);
            effect.transform.localScale = uiStarEffectScale_Build;
            _skeletonGraphicBuild.AnimationState.SetAnimation(0, "dianji", false);
            // Activated only after parent, position, scale and animation are set.
            effect.SetActive(true);
            StartCoroutine(ShowUIStarEffect_Complete(effect));
        }

        private SkeletonGraphic _skeletonGraphicBuild;

        /// <summary>
        /// These hold only the component from the most recent call, and each call overwrites them.
        /// </summary>
        SkeletonGraphic _skeletonGraphicStar, _skeletonGraphicCircle;
        /// <summary>
        /// 显示-spine-UI界面点击-动效
        /// </summary>
        /// <param name="parent"></param>
        public void ShowUIStarEffect_Spine(RectTransform parent,bool isDanji)
        {
            // Both branches are identical apart from the pool key they draw from.
            if (isDanji)
            {
                //单次点击
                GameObject effect = MelroNia.EZPool.Instance.Create("UIStarEffect_Danji");
                effect.transform.SetParent(parent, false);
                effect.transform.localPosition = parent.rect.center;
                _skeletonGraphicStar = effect.GetComponent<SkeletonGraphic>();
                _skeletonGraphicStar.Initialize(true);
                effect.transform.localScale = uiStarEffectScale;
                _skeletonGraphicStar.AnimationState.SetAnimation(0, "dianji", false);
                effect.SetActive(true);
                StartCoroutine(ShowUIStarEffect_Complete(effect));
            }
            else
            {
                //连击
                GameObject effect = MelroNia.EZPool.Instance.Create("UIStarEffect_Lianji");
                effect.transform.SetParent(parent, false);
                effect.transform.localPosition = parent.rect.center;
                _skeletonGraphicStar = effect.GetComponent<SkeletonGraphic>();
                _skeletonGraphicStar.Initialize(true);
                effect.transform.localScale = uiStarEffectScale;
                _skeletonGraphicStar.AnimationState.SetAnimation(0, "dianji", false);
                effect.SetActive(true);
                StartCoroutine(ShowUIStarEffect_Complete(effect));
            }
        }


        /// <summary>
        /// 在UI上显示-圆形底版特效
        /// </summary>
        /// <param name="parent"></param>
        public void ShowUICirlceEffect(RectTransform parent)
        {
            ShowUICirlceEffect_Spine(parent);
        }


        /// <summary>
        /// 显示-spine-UI界面圆形底版特效
        /// </summary>
        /// <param name="parent"></param>
        public void ShowUICirlceEffect_Spine(RectTransform parent)
        {
            GameObject effect = MelroNia.EZPool.Instance.Create("UICircleEffect");
            effect.transform.SetParent(parent, false);
            effect.transform.localPosition = parent.rect.center;
            _skeletonGraphicCircle = effect.GetComponent<SkeletonGraphic>();
            _skeletonGraphicCircle.Initialize(true);
            effect.transform.localScale = uiStarEffectScale_Circle;
            // Plays the "grey" animation once; unlike the click effects, it keeps the prefab's
            // scale of one.
            _skeletonGraphicCircle.AnimationState.SetAnimation(0, "grey", false);
            effect.SetActive(true);
            StartCoroutine(ShowUIStarEffect_Complete(effect));
        }

        /// <summary>
        /// 在Icon后面显示特效
        /// </summary>
        /// <param name="parent"></param>
        public void ShowIconLvUpEffect(RectTransform parent)
        {
            // Uses scale 0.7; ShowIconLvUpEffect_small differs only in using 0.5. Both draw from
            // the "UIIconEffect" key, which was registered with a count of 1.
            GameObject effect = MelroNia.EZPool.Instance.Create("UIIconEffect");
            effect.transform.SetParent(parent, false);
            effect.transform.localPosition = parent.rect.center;
            effect.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            effect.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
            effect.SetActive(true);
            StartCoroutine(ShowUIStarEffect_Complete(effect));
        }

        /// <summary>
        /// 在Icon后面显示特效-小
        /// </summary>
        /// <param name="parent"></param>
        public void ShowIconLvUpEffect_small(RectTransform parent)
        {
            GameObject effect = MelroNia.EZPool.Instance.Create("UIIconEffect");
            effect.transform.SetParent(parent, false);
            effect.transform.localPosition = parent.rect.center;
            effect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            effect.GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "animation", false);
            effect.SetActive(true);
            StartCoroutine(ShowUIStarEffect_Complete(effect));
        }


        /// <summary>
        /// The coroutine runs on this component, so deactivating its GameObject or destroying it
        /// within the 0.5 s stops the wait, and the effect is then never given back to EZPool.
        /// </summary>
        IEnumerator ShowUIStarEffect_Complete(GameObject effect)
        {
            yield return _waitForSeconds_UIStar;
            MelroNia.EZPool.Instance.Destory(effect);
        }


        #endregion



        //使用射线检测与碰撞体的碰撞点
        private Vector3 GetScreenClickPos()
        {
            Plane dirPlane = new Plane(uiCamera.transform.forward, floorDis);
            Ray ray = uiCamera.ScreenPointToRay(UnityEngine.Input.mousePosition);
            float dis = 0;
            if (dirPlane.Raycast(ray, out dis))
            {
                return ray.GetPoint(dis);
            }
            else
                return Vector3.zero;
        }




        //载荷点位
        private Vector3 spawnPosition = Vector3.zero;
        //-----------------------------------------------




        public void SpawnParticleExpressionEffect(Transform parent, ParticleName name,
            string angryName)
        {
            // Always follows the parent and passes money "0"; angryName becomes the picture name
            // looked up for the expression texture.
            SpawnParticleEffect(parent, name, true, "0", true, angryName);
        }

        /// <summary>
        /// 指定UI指定位置-显示
        /// </summary>
        /// <param name="parent">transform UI节点</param>
        /// <param name="name">特效类型</param>
        public void SpawnParticleEffect(Transform parent, ParticleName name, bool isFlow, string money = "0",
            bool isExpression = false, string picName = "XXXX")
        {
            // When the target is outside the view plus the 0.1 margin, the method returns with
            // nothing spawned, and for MoneyBlast that means no text and no sound.
            if (!IsInView(parent.position, 0.1f, 0.1f))
                return;
            // The spawner's offset is added in world space, so it does not turn with the parent.
            spawnPosition = parent.transform.position + spawnersDic[name].offset;
            GameObject poolObj = Poolable.TryGetPoolable(spawnersDic[name].prefab);
            poolObj.transform.position = spawnPosition;
            // Rotation and scale are reset from the prefab because a reused pooled object may
            // still carry values from its last use.
            poolObj.transform.rotation = spawnersDic[name].prefab.transform.rotation;
            poolObj.transform.localScale = spawnersDic[name].prefab.transform.localScale;


            if (isExpression)
            {
                // Renderer.material gives this renderer its own material instance, so changing the
                // texture affects only this effect.
                GetRightExpressionImage(poolObj, picName);
            }

            // SetParent keeps the world position by default, so the effect stays at the spawn
            // point and then moves with the parent.
            if (isFlow)  //继续跟随
                poolObj.transform.SetParent(parent);

            poolObj.name = "PE_" + name;
            // A lifetime of 0 skips the timed return, so the object stays out until something else
            // pools it.
            if (spawnersDic[name].lifetime != 0)
            {
                Poolable.TryPool(poolObj, spawnersDic[name].lifetime);
            }

            if (name == ParticleName.MoneyBlast)
            {
                GameObject go = Poolable.TryGetPoolable(TextPrefab);
                // The text receives the money string and the effect's transform, and is placed
                // under the world canvas's RectTransform.
                go.GetComponent<ParticleText>().SetTextData(money, poolObj.transform, GameWorldCanvas.GetComponent<RectTransform>());
                go.transform.SetParent(GameWorldCanvas.transform, false);

                //静音
                if (PlayerPrefs.GetInt("soundConfig", 1) == 0)
                    poolObj.GetComponent<AudioSource>().mute = true;
                else
                    poolObj.GetComponent<AudioSource>().mute = false;
            }
        }

        void GetRightExpressionImage(GameObject obj, string name)
        {
            Texture texture = AngryManager.instance.GetTexureByName(name);
            obj.transform.GetComponent<Renderer>().material.mainTexture = texture;
        }

        /// <summary>
        /// Coin and Diamond clear the matching TopView flag and other types leave both flags alone.
        /// A new BoomAward is instantiated on every call rather than taken from a pool, and the
        /// GetAward sound plays every time.
        /// </summary>
        public void SpawnBoomAward(BoomAwardType type)
        {
            if (type == BoomAwardType.Coin)
                TopView.instance.isCanShowCoin = false;
            else if (type == BoomAwardType.Diamond)
                TopView.instance.isCanShowDiamond = false;
            GameObject go = GameObject.Instantiate(this.BoomAward);
            go.transform.SetParent(TopEffectCanvas.transform);
            // SetParent keeps the world transform, so local position and scale are reset
            // afterwards to centre the burst at unit scale in TopEffectCanvas.
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<BoomAward>().Init(type, 8);
            AudioManager.Instance.PlayAudio(AudioName.GetAward);
        }
    }
}
