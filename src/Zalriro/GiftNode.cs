/*
 * Builds one gift row. create makes a node under the parent, fills the name, limit and reason
 * texts, shows an icon chosen by the gift's item type, and wires the receive button to a
 * confirmation that hands the gift id back to the owning GiftBox. For cat gifts the cat and rarity
 * images are filled only when the cat info load emits, which can be after create has returned.
 */
using System;


using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    /// <summary>
    /// ギフト
    /// </summary>
    public class GiftNode : MyMonoBehaviour
    {
        [SerializeField]
        private Button Receive;
        [SerializeField]
        private Image ItemIcon;
        /// <summary>
        /// Six objects, indexed 0 to 5 by the switch in create: free, event and purchase baits,
        /// then the normal, great and premium feather toys.
        /// </summary>
        [SerializeField]
        private GameObject[] Baits;
        /// <summary>
        /// This array and the other three rarity arrays are indexed by Rare - 1, so rarity 1 uses
        /// entry 0. Null entries in RarityDecorations and RaritySymbols hide those images.
        /// </summary>
        [SerializeField]
        private Sprite[] RarityObjs;
        [SerializeField]
        private Sprite[] RarityDecorations;
        [SerializeField]
        private Sprite[] RaritySymbols;
        [SerializeField]
        private Sprite[] RarityFrames;
        [SerializeField]
        private Image Neko;
        [SerializeField]
        private Image Rarity;
        [SerializeField]
        private Image RarityDecoration;
        [SerializeField]
        private Image RaritySymbol;
        [SerializeField]
        private Image RarityFrame;
        /// <summary>
        /// Entry 0 is shown for CatFood gifts and entry 1 for Limited_Cat_Food gifts.
        /// </summary>
        [SerializeField]
        private Sprite[] CatFoods;
        [SerializeField]
        private Text Name;
        [SerializeField]
        private Text Reason;
        [SerializeField]
        private Text GetLimit;


        /// <summary>
        /// ギフトID
        /// </summary>
        public long GiftId { get; set; }

        /// <summary>
        /// ギフトボックス
        /// </summary>
        public GiftBox target { get; set; }


        /// <summary>
        /// Factory for a row. target is stored on the node and receives the request when the user
        /// confirms.
        /// </summary>
        public static void create(GameObject parent, gv.UserGift gift, GiftBox target)
        {
            var node = DynamicMenuNode.create<GiftNode>(null, parent);

            // Label of name, a multiplication sign and count; e.g. name A with count 3 gives A×3.
            // It is reused in the confirmation text.
            string giftName = gift.Name + "×" + gift.Count;

            node.target = target;
            node.GiftId = gift.Id;
            node.Name.text = giftName;
            // These numbers are not zero-padded, so e.g. 9 hours 5 minutes prints as 9時5分.
            node.GetLimit.text = string.Format("うけとり期限：{0}年{1}月{2}日{3}時{4}分",
                gift.LimitDate.Year,
                gift.LimitDate.Month,
                gift.LimitDate.Day,
                gift.LimitDate.Hour,
                gift.LimitDate.Minute);

            node.Reason.text = gift.Reason;

            //ギフトの種類によってアイコンの表示を切り替える
            switch ((gv.ItemType)gift.Type)
            {
                case gv.ItemType.CatFood:
                    node.ItemIcon.sprite = node.CatFoods[0];
                    node.ItemIcon.gameObject.SetActive(true);
                    break;
                case gv.ItemType.FreeBait:
                    node.Baits[0].SetActive(true);
                    break;
                case gv.ItemType.EventBait:
                    node.Baits[1].SetActive(true);
                    break;
                case gv.ItemType.PurchaseBait:
                    node.Baits[2].SetActive(true);
                    break;
                case gv.ItemType.Cat:
                    // The load runs asynchronously. AddTo(node) disposes it if the node is
                    // destroyed first, e.g. when the list is rebuilt.
                    CatInfoLoader
                        .load(gift.CatId.ToString())
                        .Subscribe(info =>
                        {
                            node.RarityFrame.gameObject.SetActive(true);
                            // Rare must be between 1 and the array length; Rare 3 reads index 2 of
                            // each rarity array.
                            node.RarityFrame.sprite = node.RarityFrames[info.Rare - 1];

                            node.Neko.sprite = info.Cat;
                            node.Neko.gameObject.SetActive(true);

                            node.Rarity.gameObject.SetActive(true);
                            node.Rarity.sprite = node.RarityObjs[info.Rare - 1];

                            var decoration = node.RarityDecorations[info.Rare - 1];
                            // A null sprite in this slot hides the decoration for that rarity.
                            node.RarityDecoration.gameObject.SetActive(decoration != null);
                            node.RarityDecoration.sprite = decoration;

                            var symbol = node.RaritySymbols[info.Rare - 1];
                            node.RaritySymbol.gameObject.SetActive(symbol != null);
                            node.RaritySymbol.sprite = symbol;
                        })
                        .AddTo(node);
                    break;
                case gv.ItemType.Limited_Cat_Food:
                    node.ItemIcon.sprite = node.CatFoods[1];
                    node.ItemIcon.gameObject.SetActive(true);
                    break;
                case gv.ItemType.Normal_Feather_Toy:
                    node.Baits[3].SetActive(true);
                    break;
                case gv.ItemType.Great_Feather_Toy:
                    node.Baits[4].SetActive(true);
                    break;
                case gv.ItemType.Premium_Feather_Toy:
                    node.Baits[5].SetActive(true);
                    break;
                // Unlisted types leave every icon hidden.
                default:
                    break;
            }

            //受取りボタンが押されたとき
            node.Receive
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ =>
                {
                    UniqueComponent<MessageBox>.Instance.yesNo(
                        "ギフトうけとり",
                        giftName + "\n\nを、うけとりますか？",
                        selected => 
                        {
                        if (selected == MessageBox.Selected.Yes)
                        {
                            //引数を準備して
                            var id = new long[] { node.GiftId };

                            // A successful request rebuilds the whole list in the GiftBox, which
                            // destroys this node.
                            node.target.sendReceiveGiftRequest(id);

                        }
                    });
                })
                .AddTo(node);
        }
    }
}
