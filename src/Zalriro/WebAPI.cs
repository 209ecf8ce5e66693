using System;
using UniRx;
using UnityEngine;
using Velrono;
using Velrono.Unity.Network;

namespace Zalriro
{
	/// <summary>
	/// The game server's calls: each posts its request when subscribed and emits one parsed response.
	/// A ResultCode other than SUCCEED throws in the response's constructor and reaches OnError.
	/// </summary>
	public static class WebAPI
	{
		public static IObservable<LaunchResponse> launch(string unityVersion, string platform)
		{
			// Every method here has this shape: the lambda defers parsing until the reply arrives.
			// A ResultCode other than SUCCEED therefore shows up only in the subscriber's OnError,
			// never as an exception thrown by this call.
			return post(new LaunchRequest(unityVersion, platform), www => new LaunchResponse(www));
		}

		public static IObservable<LoginResponse> login(string socialPlatformId)
		{
			return post(new LoginRequest(socialPlatformId), www => new LoginResponse(www));
		}

		public static IObservable<EditUserNameResponse> editUserName(string name)
		{
			return post(new EditUserNameRequest(name), www => new EditUserNameResponse(www));
		}

		public static IObservable<SendReviewIntentionResponse> sendReviewIntention(bool isWriteIntention)
		{
			return post(new SendReviewIntentionRequest(isWriteIntention), www => new SendReviewIntentionResponse(www));
		}

		public static IObservable<UpdateTutorialStepResponse> updateTutorialStep()
		{
			return post(new UpdateTutorialStepRequest(), www => new UpdateTutorialStepResponse(www));
		}

		public static IObservable<BuyBaitResponse> buyBait(string rateId)
		{
			return post(new BuyBaitRequest(rateId), www => new BuyBaitResponse(www));
		}

		public static IObservable<UploadMissionResultResponse> uploadMissionResult(string missionId, string stageId, int score, int maxCombo,
			int perfectCount, int greatCount, int goodCount, int badCount, int missCount, int life, int difficulty, int totalNoteCount,
			string[] catIds, int[] catCounts, bool isUpload, bool isLuckyChance)
		{
			return post(new UploadMissionResultRequest(missionId, stageId, score, maxCombo, perfectCount, greatCount, goodCount, badCount,
				missCount, life, difficulty, totalNoteCount, catIds, catCounts, isUpload, isLuckyChance), www => new UploadMissionResultResponse(www));
		}

		public static IObservable<LotteryLuckyChanceResponse> lotteryLuckyChance(string stageId)
		{
			return post(new LotteryLuckyChanceRequest(stageId), www => new LotteryLuckyChanceResponse(www));
		}

		public static IObservable<DrawGachaResponse> drawGacha(int drawCount)
		{
			return post(new DrawGachaRequest(drawCount), www => new DrawGachaResponse(www));
		}

		public static IObservable<CompleteRewardCodeResponse> completeRewardCode(string inputCode)
		{
			return post(new CompleteRewardCodeRequest(inputCode), www => new CompleteRewardCodeResponse(www));
		}

		public static IObservable<BuyItemResponse> buyItem(string productId, string transactionId, string payload, string signature, int platform)
		{
			return post(new BuyItemRequest(productId, transactionId, payload, signature, platform), www => new BuyItemResponse(www));
		}

		public static IObservable<ReceiveGiftResponse> receiveGift(long[] giftIds)
		{
			return post(new ReceiveGiftRequest(giftIds), www => new ReceiveGiftResponse(www));
		}

		public static IObservable<RecoverStaminaResponse> recoverStamina(int itemType)
		{
			return post(new RecoverStaminaRequest(itemType), www => new RecoverStaminaResponse(www));
		}

		public static IObservable<ChallengeMissionResponse> challengeMission(string missionId, int difficulty, int baitType, int featherToyType, string stageId)
		{
			return post(new ChallengeMissionRequest(missionId, difficulty, baitType, featherToyType, stageId), www => new ChallengeMissionResponse(www));
		}

		public static IObservable<GetRankingDataResponse> getRankingData(string missionId, string eventId, int startIndex, int sortType)
		{
			return post(new GetRankingDataRequest(missionId, eventId, startIndex, sortType), www => new GetRankingDataResponse(www));
		}

		/// <summary>
		/// The single path from request to response: the HTTP post, then error mapping, then
		/// parsing. The generic T lets each public method keep its own typed response without any
		/// cast.
		/// </summary>
		static IObservable<T> post<T>(HttpRequest request, Func<WWW, T> parse)
		{
			// Catch sits before Select, so only a failed transfer (a WWWErrorException) is
			// rewritten as a network failure carrying the WWW's error text. An exception thrown by
			// parse, such as one for a bad ResultCode, passes through to OnError unchanged.
			return ObservableWWW.PostWWW(request.Url, request.Form, request.Headers)
				.Catch<WWW, WWWErrorException>(e => Observable.Throw<WWW>(new NetworkConnectionFailedException(e.WWW.error)))
				.Select(parse);
		}
	}
}
