/*
 * Shop entry for one bait rate: it fills its labels from a RateTable, shows the product image
 * named after the bait type, and on tap asks for confirmation before buying. A Yes answer shows
 * NowLoading, calls WebAPI.buyBait with the rate id, applies the response to gv and reports the
 * exchange; failures go to ErrorHelper.defaultError.
 */
using UnityEngine.SceneManagement;
using UniRx;
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
namespace Zalriro
{
    public class ItemShopNode : MyMonoBehaviour
    {
        [SerializeField]
        Text
            SaleText,
            NameText,
            CatchText,
            CountText,
            PriceText;
        [SerializeField]
        GameObject[]
            ProductImages;

        RateTable Rate { get; set; }

        /// <summary>
        /// Rate is assigned after creation but read only in Start, which Unity runs before the
        /// node's first frame update, so the labels see the assigned rate.
        /// </summary>
        public static void create(GameObject parent, RateTable rate)
        {
            var node = DynamicMenuNode.create<ItemShopNode>(null, parent);

            node.Rate = rate;
        }

        string getProductName()
        {
            // Types not listed here give an empty name, which then also shows empty in both
            // dialogs.
            switch (Rate.Type)
            {
                case RateTable.BaitType.Standard:
                    return "プレミアムまたたび";
                case RateTable.BaitType.Normal_Feather_Toy:
                    return "ふつうのねこじゃらし";
                case RateTable.BaitType.Great_Feather_Toy:
                    return "スゴイねこじゃらし";
                case RateTable.BaitType.Premium_Feather_Toy:
                    return "プレミアムねこじゃらし";
                default:
                    return string.Empty;
            }
        }

        string getProductCatchPhrase()
        {
            switch (Rate.Type)
            {
                case RateTable.BaitType.Standard:
                    return "ねこが出てくる数がウルトラアップ！";
                case RateTable.BaitType.Normal_Feather_Toy:
                    return "スペシャルねこ確率アップ！";
                case RateTable.BaitType.Great_Feather_Toy:
                    return "スペシャルねこ確率超アップ！";
                case RateTable.BaitType.Premium_Feather_Toy:
                    return "スペシャルねこ確定！！";
                default:
                    return string.Empty;
            }
        }

        string getProductSaleText()
        {
            // Only Half produces a label; None and any other sale type leave the sale text empty.
            switch (Rate.Sale)
            {
                case RateTable.SaleType.None:
                    return string.Empty;
                case RateTable.SaleType.Half:
                    return "半額セール中";
                default:
                    return string.Empty;
            }
        }

        void Start()
        {
            // Captured once so the name label and both dialogs show the same text.
            var name = getProductName();

            NameText.text = name;
            CatchText.text = getProductCatchPhrase();
            // Example: a rate with Bait 5 and CatFood 100 shows "5個セット" as the count and "100個" as
            // the price.
            CountText.text = Rate.Bait + "個セット";
            PriceText.text = Rate.CatFood + "個";

            // The image is matched by GameObject name against the enum name, e.g.
            // Great_Feather_Toy; First throws InvalidOperationException when no image has that
            // name. Only the match is activated; the others are left as they are.
            ProductImages.First(x => x.name == Rate.Type.ToString())
                .SetActive(true);

            SaleText.text = getProductSaleText();

            GetComponent<Button>()
                .onClickAndSoundPlayAsObservable()
                .Subscribe(_ =>
                           {
                               UniqueComponent<MessageBox>.Instance
                                   .yesNo(
                                       "あいてむ交換",
                                       "<color=yellow>きゃっとふ〜ど" + Rate.CatFood + "個</color>\n" +
                                       "を\n" +
                                       "<color=yellow>" + name + "</color>\n" +
                                       "に交換する？",
                                       selected =>
                                       {
                                           // Any answer other than Yes takes no action and sends
                                           // no request.
                                           if (selected == MessageBox.Selected.Yes)
                                           {
                                               UniqueComponent<NowLoading>.Instance.show();
                                               WebAPI.buyBait(Rate.RateId)
                                                   .Subscribe(response =>
                                                              {
                                                                  // gv applies the purchase before the confirmation
                                                                  // appears and loading is hidden.
                                                                  UniqueComponent<gv>.Instance.buyBait(response);
                                                                  UniqueComponent<MessageBox>.Instance
                                                                      .show(
                                                                          "あいてむ交換",
                                                                          "<color=yellow>きゃっとふ〜ど" + Rate.CatFood + "個</color>\n" +
                                                                          "を\n" +
                                                                          "<color=yellow>" + name + "</color>\n" +
                                                                          "に交換したよ");
                                                                  UniqueComponent<NowLoading>.Instance.hide();
                                                              },
                                                              ErrorHelper.defaultError)
                                                   .AddTo(this);
                                           }
                                       }
                                   );
                           }
                          )
                .AddTo(this);
        }
    }
}
