/*
 * Connects the food shop screen's buttons. The free button and the six purchase buttons all go
 * through OnClickFoodButton with an index: -1 for the free option, 0 to 5 to pick a product id by
 * position. The back button goes to the main menu rather than popping the menu stack.
 */
using Velrono.Unity;
using Velrono.Unity.Utils;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Zalriro
{
    public class FoodShopMenu : MyMonoBehaviour
    {
        [SerializeField]
        private Button FoodFreeButton;
        [SerializeField]
        private Button Food1Button;
        [SerializeField]
        private Button Food2Button;
        [SerializeField]
        private Button Food3Button;
        [SerializeField]
        private Button Food4Button;
        [SerializeField]
        private Button Food5Button;
        [SerializeField]
        private Button Food6Button;
        [SerializeField]
        private Button BackButton;

        private void Start()
        {
            // -1 marks the free option, which OnClickFoodButton routes to the FoodTicket placement
            // instead of a purchase.
            this.FoodFreeButton
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(-1))
                .AddTo(this);

            // Buttons 1 to 6 pass indices 0 to 5, so Product_Id_List must hold at least six ids,
            // in the same order as the buttons.
            this.Food1Button
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(0))
                .AddTo(this);

            this.Food2Button
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(1))
                .AddTo(this);

            this.Food3Button
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(2))
                .AddTo(this);

            this.Food4Button
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(3))
                .AddTo(this);

            this.Food5Button
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(4))
                .AddTo(this);

            this.Food6Button
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ => OnClickFoodButton(5))
                .AddTo(this);


            this.BackButton
                .onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.toMainMenu())
                .AddTo(this);
        }

        /// <summary>
        /// フードボタンが押されたとき
        /// </summary>
        /// <param name="index">押されたボタンのindex(無料の場合は-1)</param>
        private void OnClickFoodButton(int index)
        {
            // Any negative index starts the placement. Any other index buys by position; e.g.
            // Food3Button passes 2 and buys Product_Id_List[2].
            if (index < 0)
            {
                UniqueComponent<MenuController>.Instance.startTapjoyPlacement("FoodTicket");
            }
            else
            {
                // The completion callback passed here does nothing, so this screen itself does not
                // change after a purchase.
                UniqueComponent<UnityIAP>.Instance.buyProductId(UniqueComponent<UnityIAP>.Instance.Product_Id_List[index], () =>
                    {
                    });
            }
        }

    }

}
