/*
 * Lists the user's gifts and sends receive requests for one gift or for all of them. The node list
 * is rebuilt from gv.UserGiftList at Start, on each later enable and after each successful
 * request. Each GiftNode is given this box, so its own receive button calls
 * sendReceiveGiftRequest. IsAllReceive mirrors the gift count and decides whether the receive-all
 * button is enabled.
 */
using Velrono.Unity;
using Velrono.Unity.Extensions;
using Velrono.Unity.Utils;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;

namespace Zalriro
{
    /// <summary>
    /// ギフトボックス画面
    /// </summary>
    public class GiftBox : MyMonoBehaviour
    {
        [SerializeField]
        private Button AllReceive;
        [SerializeField]
        private Button BackButton;
        [SerializeField]
        private GameObject GiftNodeParent;


        /// <summary>
        /// Current gift count; the receive-all button is interactable only while it is above zero.
        /// It must exist before showCreateGiftNode first runs, because that method writes to it.
        /// </summary>
        private ReactiveProperty<int> IsAllReceive { get; set; }

        // Use this for initialization
        private void Start()
        {
            //戻る
            this.BackButton
                .onClickAndSoundPlayAsObservable("Cancel")
                .Subscribe(_ => UniqueComponent<MenuController>.Instance.popActiveMenu())
                .AddTo(this);

            //全てうけとるボタンの制御状態
            this.IsAllReceive = new ReactiveProperty<int>();
            // Set before subscribing; the subscription gets the current value at once, so the
            // button state is correct from the start.
            this.IsAllReceive.Value = UniqueComponent<gv>.Instance.UserGiftList.Count;

            this.IsAllReceive
                .Subscribe(count => AllReceive.interactable = count > 0)
                .AddTo(this);

            // 全てうけとる
            this.AllReceive
                .onClickAndSoundPlayAsObservable("Button")
                .Subscribe(_ =>
                {
                    UniqueComponent<MessageBox>.Instance.yesNo(
                        "まとめてうけとり",
                        "ギフトを全件うけとりますか？",
                        selected =>
                        {
                            if (selected == MessageBox.Selected.Yes)
                            {
                                // Sends the id of every gift in gv.UserGiftList in a single
                                // request.
                                sendReceiveGiftRequest(
                                    UniqueComponent<gv>.Instance.UserGiftList.Select(x => x.Id).ToArray());
                            }
                        });
                })
                .AddTo(this);


            //ギフト一覧を更新
            showCreateGiftNode();

            // Start runs after the first OnEnable, so this subscription only catches later
            // re-activations; the explicit call above covers the first display.
            base.gameObject.OnEnableAsObservable()
                            .Subscribe(_ => 
                                showCreateGiftNode())
                            .AddTo(this);

        }

        #region ギフトを生成する

        /// <summary>
        /// ギフトを生成する
        /// </summary>
        private void showCreateGiftNode()
        {
            //現在のギフト一覧をクリアする
            GiftNodeParent.DestroyAllChilds();
            // Updating the count here keeps the receive-all button in step with the rebuilt list.
            IsAllReceive.Value = UniqueComponent<gv>.Instance.UserGiftList.Count;
            //ギフト一覧を作成する
            foreach (var gift in UniqueComponent<gv>.Instance.UserGiftList)
                GiftNode.create(GiftNodeParent, gift, this);
        }
        #endregion

        #region ギフト受取リクエスト

        /// <summary>
        /// ギフト受取リクエスト
        /// </summary>
        /// <param name="GiftIds">受取するギフトのIdリスト</param>
        public void sendReceiveGiftRequest(long[] GiftIds)
        {

            // 通信中ダイアログ表示
            UniqueComponent<NowLoading>.Instance.show();

            // The loading dialog shown above is hidden on both the success path and the error
            // path.
            WebAPI
                .receiveGift(GiftIds)
                .Subscribe(result =>
                {
                    // 通信中ダイアログ消去
                    UniqueComponent<NowLoading>.Instance.hide();

                    // Applying the result first means the count and the rebuilt list below reflect
                    // the received gifts.
                    UniqueComponent<gv>.Instance.applyReceiveGift(result);

                    //ギフトの数を更新
                    IsAllReceive.Value = UniqueComponent<gv>.Instance.UserGiftList.Count;

                    var message = string.Empty;

                    // E.g. 3 ids with 3 expired, or 3 ids with 1 expired, both show the expired
                    // message; only zero expired gives the success message.
                    if(GiftIds.Count() == result.ExpiredGiftCount)
                    {
                        message = "期限切れのギフトがうけとれなかったよ。";
                    }
                    else
                    {
                        message = result.ExpiredGiftCount > 0 ? "期限切れのギフトがうけとれなかったよ。" : "ギフトをうけとったよ。";
                    }

                    UniqueComponent<MessageBox>.Instance.show(
                        "ギフトうけとり",
                        message);

                    showCreateGiftNode();
                }, (Exception e) =>
                {
                    UniqueComponent<NowLoading>.Instance.hide();
                    // On error the list is not rebuilt and the count keeps its previous value.
                    ErrorHelper.defaultError(e);
                })
                .AddTo(this);
        }
        #endregion

    }
}
