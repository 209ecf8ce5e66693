/*
 * Sells a fixed set of consumable in-app products through Unity IAP and has a server record each
 * purchase before it is consumed. initialize registers the products and starts Unity's
 * initialization, whose OnInitialized callback stores the controller in static properties.
 * buyProductId looks up a product and starts a purchase. The store then answers through
 * ProcessPurchase, which forwards the receipt data to WebAPI.buyItem and confirms the pending
 * purchase only once the server succeeds or reports the payment as already received, or through
 * OnPurchaseFailed. Every path that ends a purchase shows a dialog and calls the handler held in
 * OnClose.
 */
using Velrono;
using Velrono.Unity.Network;
using Velrono.Unity.Utils;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Zalriro
{
    public class UnityIAP : UniqueComponent<UnityIAP>, IStoreListener
    {
        /// <summary>
        /// Each id is registered as a consumable whose Google Play store id is the same string, so
        /// buyProductId only finds ids listed here.
        /// </summary>
        public readonly List<String> Product_Id_List = new List<string>()
        {
            "com.velranex.zalriro.120_release",
            "com.velranex.zalriro.480_release",
            "com.velranex.zalriro.960_release",
            "com.velranex.zalriro.2400_release",
            "com.velranex.zalriro.4200_release",
            "com.velranex.zalriro.7800_release",
        };

        /// <summary>
        /// Holds the closing handler of the current purchase; buyProductId replaces it on each call
        /// and swaps a null argument for the empty default handler.
        /// </summary>
        private ClosePurchaseHandler OnClose;

        /// <summary>
        /// Static, so the controller received in OnInitialized stays reachable; until that callback
        /// arrives it is null, and buyProductId then throws inside its try and shows the
        /// communication error.
        /// </summary>
        private static IStoreController StoreController { get; set; }

        private static IExtensionProvider StoreExtensionProvider { get; set; }

        private void defaultClosePurchaseHandler()
        {

        }

        protected override void initialize()
        {
            var module = StandardPurchasingModule.Instance();

            var builder = ConfigurationBuilder.Instance(module);
            foreach(var id in this.Product_Id_List)
            {
                builder.AddProduct(id, ProductType.Consumable, new IDs
                {
                    { id, "GooglePlay" },
                });
            }
            UnityPurchasing.Initialize(this, builder);

            this.OnClose = defaultClosePurchaseHandler;
        }

        public void buyProductId(string productId, ClosePurchaseHandler closeHandler = null)
        {
            this.OnClose = closeHandler == null ? defaultClosePurchaseHandler : closeHandler;
            try
            {
                Product product = StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    StoreController.InitiatePurchase(product);

                    // The loading indicator stays up until the store calls back: OnPurchaseFailed
                    // or the server call in ProcessPurchase hides it.
                    NowLoading.Instance.show();
                }
                else
                {
                    NowLoading.Instance.hide();
                    MessageBox.Instance.confirm("エラー", "購入できる商品が見つかりませんでした。", (selectNo) => {
                        this.OnClose();
                    });
                }
            }
            catch (System.Exception)
            {
                // Any exception here, such as from a null StoreController, sends the player to the
                // title menu once the dialog is closed and the handler has run.
                MessageBox.Instance.confirm("エラー", "通信エラーが発生しました。\nタイトルに戻ります。", (selectNo) => {
                    this.OnClose();
                    SceneCoordinator.Instance.toTitleMenu();
                });
            }
        }

        public delegate void ClosePurchaseHandler();

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            StoreController = controller;
            StoreExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            // エラーハンドリング
            if (args.purchasedProduct.receipt == string.Empty)
            {
                this.OnClose();
                return PurchaseProcessingResult.Complete;
            }

            // The receipt JSON holds a Payload string that is itself JSON, so it is parsed a
            // second time to read Signature; the transaction id is what gets sent as the receipt.
            var d = args.purchasedProduct.receipt.ToJson();
            var receipt = args.purchasedProduct.transactionID;
            var payload = d["Payload"].ToString();
            var signature = "";

            d = payload.ToJson();
            signature = d["Signature"].ToString();

            int ItemKind = 2;

            WebAPI.buyItem(args.purchasedProduct.definition.id, receipt, payload, signature, ItemKind)
                .Do(_ => NowLoading.Instance.hide(), (_) => NowLoading.Instance.hide()) // 購入処理に成功していたら消費処理を行う
                .Do(_ => StoreController.ConfirmPendingPurchase(args.purchasedProduct))
                .CatchIgnore((PaymentAlreadyReceivedException ex) => {
                    // サーバー上では検証済みだが念のため再度消費処理を行う
                    StoreController.ConfirmPendingPurchase(args.purchasedProduct);
                    // CatchIgnore ends the stream after this handler, so for this exception the
                    // success dialog in Subscribe is not shown.
                    MessageBox.Instance.confirm("確認", ex.Message, (selected) => {
                        // 問題なければ消費完了する(ハンドラーを呼ぶ)
                        this.OnClose();
                    });
                })
                .Subscribe(result =>
                {
                    // Read before buyItemResult updates the user data, so the dialog can show the
                    // count before and after the purchase.
                    var currentCatFood = UniqueComponent<gv>.Instance.My.UserCatFood;

                    UniqueComponent<gv>.Instance.buyItemResult(result);
                    
                    MessageBox.Instance.confirm("確認", "きゃっとふ〜どを購入しました。\n\n"+ currentCatFood + "こ -> " + UniqueComponent<gv>.Instance.My.UserCatFood + "こ", (_) => {
                        // 問題なければ消費完了する(ハンドラーを呼ぶ)
                        this.OnClose();
                    });

                }, (Exception error) => {
                    MessageBox.Instance.confirm("エラー", "通信エラーが発生しました。\nタイトルに戻ります。", (selectNo) => {
                        this.OnClose();
                        SceneCoordinator.Instance.toTitleMenu();
                    });
                }).AddTo(this);

            return PurchaseProcessingResult.Pending; // サーバー上で永続化させるため手動で消費する為Pending(通常はCompleteを返す)
        }

        /// <summary>
        /// Hides the loading indicator, then shows a cancel message for UserCancelled and a generic
        /// failure message for every other reason, each closing through OnClose.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            NowLoading.Instance.hide();
            switch (failureReason)
            {
                case PurchaseFailureReason.UserCancelled:
                    MessageBox.Instance.confirm("エラー", "購入をキャンセルしました。", (selectNo) => {
                        this.OnClose();
                    });
                    break;

                // 今後Switch文に分岐を追加したらdefaultのメッセージでは不正確なので追加した分岐に合わせたcaseを追加するように!!
                default:
                    MessageBox.Instance.confirm("エラー", "購入に失敗しました。", (selectNo) => {
                        this.OnClose();
                    });
                    break;
            }
        }
    }
}
