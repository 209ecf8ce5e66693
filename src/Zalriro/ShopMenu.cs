/*
 * Builds the shop screen in Start: one ItemShopNode is created under ShopNodeParent for each rate
 * table held by gv, and the back button's click stream, tagged "Cancel", pops the active menu from
 * MenuController.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Zalriro
{
    public class ShopMenu : MyMonoBehaviour
    {
        [SerializeField]
        GameObject ShopNodeParent;

        [SerializeField]
        Button BackButton;

        void Start()
        {
            // ガチャ情報一覧の生成
            foreach (var rateTable in UniqueComponent<gv>.Instance.RateTables)
            {
                ItemShopNode.create(ShopNodeParent, rateTable);
            }

            // 戻るボタンが押されたときの挙動登録
            BackButton.onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ =>
                {
                    MenuController.Instance.popActiveMenu();
                })
                .AddTo(this);
        }
    }
}
