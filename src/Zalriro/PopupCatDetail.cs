/*
 * Shows a detail popup for one cat. show fills in the text and rarity art, then displays an
 * animated model taken from a pool keyed by cat id, loading and cloning it on first use. The
 * active animation controller is shared with the back button, which resets and hides it before
 * closing, and with the change button, which steps its animation. CatPosition is exposed through
 * getWaitPoint and is also where a newly cloned model is placed.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro {
    public class PopupCatDetail : MyMonoBehaviour, IWaitPointProvider {
        [SerializeField]
        private Text Name;
        [SerializeField]
        private Text Description;
        [SerializeField]
        private Sprite[] RareObjs;
        [SerializeField]
        private Sprite[] RarityFrames;
        [SerializeField]
        private Sprite[] RarityDecorations;
        [SerializeField]
        private Sprite[] RaritySymbols;
        [SerializeField]
        private Image RarityImage;
        [SerializeField]
        private Image RarityFrame;
        [SerializeField]
        private Image RarityDecoration;
        [SerializeField]
        private Image RaritySymbol;
        [SerializeField]
        private Text Count;
        [SerializeField]
        private Image Cat;
        [SerializeField]
        private GameObject CatParent;
        [SerializeField]
        private GameObject CatPosition;
        [SerializeField]
        private GameObject Secret;
        [SerializeField]
        private Button BackButton;
        [SerializeField]
        private Button ChangeAnimationButton;

        /// <summary>
        /// Created in Awake so it exists before show runs. It ends up holding one cloned controller
        /// for each cat id shown so far.
        /// </summary>
        private ObjectPool<CatAnimationController> CatPool { get; set; }
        private CatAnimationController ActiveCatAnimationController { get; set; }
        private CatInfo CatInfo { get; set; }
        
        private void Awake () {
            CatPool = new ObjectPool<CatAnimationController>();
        }

        void Start () {
            BackButton.OnClickAsObservable()
                      .Subscribe(_ => {
                                     if (ActiveCatAnimationController != null) {
                                         ActiveCatAnimationController.resetState();
                                         ActiveCatAnimationController.gameObject.SetActive(false);
                                     }
                                     UniqueComponent<MenuController>.Instance.closePopupWindow();
                                 })
                      .AddTo(this);

            ChangeAnimationButton.OnClickAsObservable()
                                 .Subscribe(_ => {
                                                if (ActiveCatAnimationController != null) {
                                                    ActiveCatAnimationController.changeNextState();
                                                }
                                            })
                                 .AddTo(this);

        }
        
        /// <summary>
        /// Returns the same object whose position a freshly cloned cat model is moved to.
        /// </summary>
        public GameObject getWaitPoint(){
            return CatPosition;
        }

        /// <summary>
        /// Only cats present in the user's collection are displayed. For any other id, this method
        /// stores the cat in CatInfo and changes nothing else.
        /// </summary>
        public void show(CatInfo cat)
        {
            CatInfo = cat;
            if (UniqueComponent<gv>.Instance.UserCats.ContainsKey(cat.Id)) {
                Name.text = cat.Name;
                Description.text = cat.Description;

                RarityImage.gameObject.SetActive(true);
                // Rare is 1-based, so Rare 3 reads index 2 of each rarity array. All four arrays
                // therefore need at least as many entries as the highest rarity value.
                RarityImage.sprite = RareObjs[cat.Rare-1];
                RarityFrame.gameObject.SetActive(true);
                RarityFrame.sprite = RarityFrames[cat.Rare - 1];
                var decoration = RarityDecorations[cat.Rare - 1];
                // A null entry in the decoration or symbol array hides that image, which lets some
                // rarities have no decoration or no symbol.
                RarityDecoration.gameObject.SetActive(decoration != null);
                RarityDecoration.sprite = decoration;
                var symbol = RaritySymbols[cat.Rare - 1];
                RaritySymbol.gameObject.SetActive(symbol != null);
                RaritySymbol.sprite = symbol;

                Count.text = "出会った数 : " + UniqueComponent<gv>.Instance.UserCats[cat.Id];
                Cat.gameObject.SetActive(false);
                Secret.SetActive(false);
                // A pooled controller is reused without reloading. On a pool miss, the loaded
                // controller is cloned into CatParent, and the clone (not the loaded original) is
                // looked up again and placed at CatPosition. The load completes asynchronously, so
                // ActiveCatAnimationController is set only once it arrives.
                var pooledObj = CatPool.find(x => x.TypeId == cat.Id);
                if (pooledObj == null)
                {
                    CatInfoLoader.loadCatAnimationController(cat.Id)
                           .Subscribe(controller =>
                           {
                               CatPool.clone(controller.gameObject, 1, CatParent);
                               var pooledController = CatPool.find(x => x.TypeId == cat.Id);
                               pooledController.transform.position = CatPosition.transform.position;
                               pooledController.gameObject.SetActive(true);
                               ActiveCatAnimationController = pooledController;
                           })
                           .AddTo(this);
                }
                else
                {
                    pooledObj.gameObject.SetActive(true);
                    ActiveCatAnimationController = pooledObj;
                }
            }
        }
    }
}
