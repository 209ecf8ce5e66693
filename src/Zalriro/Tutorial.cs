/*
 * Pages through the tutorial images. pageNo starts at 0, and Prev and Next step it within the
 * image list. The title text follows TitleList at the same index, and the back button, which
 * returns to the main menu, appears only on the last page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Velrono;
using Velrono.Unity;
using Velrono.Unity.Utils;
using Zalriro.Helper;

namespace Zalriro
{
    /// <summary>
    /// チュートリアル
    /// </summary>
    public class Tutorial : MyMonoBehaviour
    {
        /// <summary>
        /// チュートリアル画像
        /// </summary>
        [SerializeField] List<GameObject> ImageList;

        /// <summary>
        /// 説明(タイトル
        /// </summary>
        [SerializeField] List<string> TitleList;

        /// <summary>
        /// 説明(本文
        /// </summary>
        [SerializeField] Text Title;

        [SerializeField] Button BackButton;

        [SerializeField] Button PrevButton;

        [SerializeField] Button NextButton;

        private int pageNo { get; set; }

        void Start()
        {
            this.BackButton
                .OnClickAsObservable()
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.toMainMenu())
                .AddTo(this);

            this.PrevButton
                .OnClickAsObservable()
                .Subscribe(_ => updatePage(false))
                .AddTo(this);

            this.NextButton
                .OnClickAsObservable()
                .Subscribe(_ => updatePage(true))
                .AddTo(this);

            // Start shows page 0's title with only the Next button visible.
            this.Title.text = this.TitleList[this.pageNo];
            this.PrevButton.gameObject.SetActive(false);
            this.NextButton.gameObject.SetActive(true);
            this.BackButton.gameObject.SetActive(false);
        }

        private void updatePage(bool isNext)
        {
            // The current image is hidden before the index moves, so only the new page's image is
            // active afterwards.
            ImageList[pageNo].SetActive(false);

            pageNo += isNext ? 1 : -1;
            // The clamp keeps pageNo inside the image list: with 4 images, Next on page 3 stays on
            // 3 and Prev on page 0 stays on 0.
            pageNo = Mathf.Max(0, Mathf.Min(pageNo, ImageList.Count - 1));

            // Visibility follows the clamped page: Prev from page 1 on, Next until the last page,
            // and Back only on the last page.
            this.PrevButton.gameObject.SetActive(pageNo > 0);
            this.NextButton.gameObject.SetActive(pageNo < (ImageList.Count - 1));
            this.BackButton.gameObject.SetActive(pageNo == ImageList.Count - 1);

            ImageList[pageNo].SetActive(true);
            // TitleList is read with the same page number, so it needs at least as many entries as
            // ImageList.
            this.Title.text = this.TitleList[pageNo];
        }
    }
}
