/*
 * Lets the player pick a bait level for the one item kind set in the inspector through Type. Each
 * level button maps to a BaitType, and which one depends on whether Type is Catmint or something
 * else. setId then stores the choice in the shared item selector.
 */
using System.Linq;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro {
    public class PopupBaitSelect : MyMonoBehaviour {
        [SerializeField]
        private Item.Type Type;
        [SerializeField]
        private Button BackButton;
        [SerializeField]
        private Button NonBait;
        [SerializeField]
        private Button FreeBait;
        [SerializeField]
        private Button EventBait;
        [SerializeField]
        private Button PurchaseBait;
        
        void Start () {
            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                  .Subscribe(a =>
                  {
                      var tg = GetComponentsInChildren<Toggle>().FirstOrDefault(x => x.isOn);
                      UniqueComponent<MenuController>.Instance.closePopupWindow();
                  })
                  .AddTo(this);

            NonBait.onClickAndSoundPlayAsObservable("Button")
                   .Subscribe(a => setId(gv.BaitType.None))
                   .AddTo(this);

            // Example: with Type set to Catmint this stores BaitType.Free, and with any other Type
            // it picks Normal_Feather_Toy. The event and purchase buttons follow the same split.
            FreeBait.onClickAndSoundPlayAsObservable("Button")
                    .Subscribe(a => setId(Type == Item.Type.Catmint ? gv.BaitType.Free : gv.BaitType.Normal_Feather_Toy))
                    .AddTo(this);

            EventBait.onClickAndSoundPlayAsObservable("Button")
                     .Subscribe(a => setId(Type == Item.Type.Catmint ? gv.BaitType.Event : gv.BaitType.Great_Feather_Toy))
                     .AddTo(this);

            PurchaseBait.onClickAndSoundPlayAsObservable("Button")
                        .Subscribe(a => setId(Type == Item.Type.Catmint ? gv.BaitType.Purchase : gv.BaitType.Premium_Feather_Toy))
                        .AddTo(this);
        }

        /// <summary>
        /// Routes the choice by Type to the matching selector setter. For a Type other than Catmint
        /// or Feather_Toy, nothing is stored.
        /// </summary>
        private void setId(gv.BaitType id)
        {
            switch (Type) {
                case Item.Type.Catmint:
                    UniqueComponent<gv>.Instance.ItemSelector.setCatmint(id);
                    break;
                case Item.Type.Feather_Toy:
                    UniqueComponent<gv>.Instance.ItemSelector.setFeatherToy(id);
                    break;
            }
        }
    }
}
