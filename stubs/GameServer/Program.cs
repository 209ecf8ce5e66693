// Stand-in for the game's server (not available here): answers POST /api/<Name> from players kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Velrono;
using static GameServer.Catalogue;

namespace GameServer {
	class Refused : Exception {
		public Refused(ErrorCode code) : base(code.ToString()) { Code = code; }
		public ErrorCode Code;
	}

	class Play {
		public long Score, MaxCombo, Perfect, Great, Good, Bad, Miss;
	}

	class StageState {
		public long Gauge;
		public int Level = 1;
	}

	class Gift {
		public long Id;
		public int Type, Count;
		public string CatId = "", Reason = "";
		public DateTime GetDate, LimitDate;
	}

	class Player {
		public long Id;
		public string Name = "", InviteCode = "", LimitedEventId = "";
		public bool IsGuest, Reviewed, EventResultSeen;
		public int CatFood, Stamina, TutorialStep, Plays, LimitedCatFood, Invites;
		public DateTime LastRecoverTime, LimitedLimitDate;
		public int[] Baits = new int[7];
		public Dictionary<string, int> Cats = new(), MaxDifficulty = new();
		public Dictionary<string, StageState> Stages = new();
		public Dictionary<string, Play> Best = new();
		public Play EventPlay;
		public List<Gift> Gifts = new();
		public HashSet<string> UsedCodes = new();
		public List<string> LuckyCats = new();
	}

	static class Program {
		static readonly Dictionary<string, Player> byDevice = new(), bySession = new();
		static readonly HashSet<string> transactions = new();
		static readonly Random random = new Random(1);
		static readonly DateTime started = DateTime.Now;
		static Version supported = GameConfig.Version;
		static int tutorialStep = 1, beatLevel = 1, eventType;
		static TimeSpan later;
		static long lastGiftId;
		static bool exam;

		static DateTime Now => DateTime.Now + later;
		static DateTime EventStart => started.Date.AddDays(-1);
		static DateTime EventEnd => started.Date.AddDays(14);

		static void Main(string[] args) {
			var port = 5080;
			for (var i = 0; i < args.Length; i++) {
				if (args[i] == "--tutorial-step") tutorialStep = int.Parse(args[++i]);
				else if (args[i] == "--supported") supported = new Version(args[++i]);
				else if (args[i] == "--beat-level") beatLevel = int.Parse(args[++i]);
				else if (args[i] == "--exam") exam = true;
				else if (args[i] == "--event-type") eventType = int.Parse(args[++i]);
				else port = int.Parse(args[i]);
			}
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("Game server on http://127.0.0.1:" + port + "/api (supported " + supported + ", tutorial step " + tutorialStep + ")");
			while (true) {
				var context = listener.GetContext();
				try {
					answer(context);
				} catch (Exception e) {
					Console.WriteLine(e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		static void answer(HttpListenerContext context) {
			var path = context.Request.Url.AbsolutePath;
			// The stand-in's clock: POST /clock?days=N moves the server's time on (or back) by N days.
			if (context.Request.HttpMethod == "POST" && path == "/clock") {
				later += TimeSpan.FromDays(double.Parse(context.Request.QueryString["days"] ?? "0", CultureInfo.InvariantCulture));
				return;
			}
			if (context.Request.HttpMethod != "POST" || !path.StartsWith("/api/")) {
				context.Response.StatusCode = 404;
				return;
			}
			var name = path.Substring(5);
			var body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			var param = body.Split('&').Where(x => x.StartsWith("param=")).Select(x => WebUtility.UrlDecode(x.Substring(6))).FirstOrDefault();
			var sessionId = "";
			JsonObject result;
			var code = ErrorCode.SUCCEED;
			try {
				var request = (param == null ? null : JsonNode.Parse(param) as JsonObject) ?? throw new Refused(ErrorCode.Parse_Failed);
				var data = request["Data"] as JsonObject ?? new JsonObject();
				sessionId = text(request, "SessionId");
				if (name == "Launch") {
					result = launch(context.Request.QueryString["AppVersion"] ?? text(request, "AppVersion"));
				} else if (name == "Login") {
					var player = login(data);
					recover(player);
					sessionId = Guid.NewGuid().ToString("N");
					bySession.Where(x => x.Value == player).ToList().ForEach(x => bySession.Remove(x.Key));
					bySession[sessionId] = player;
					result = loginResult(player);
				} else {
					if (!handlers.ContainsKey(name)) {
						context.Response.StatusCode = 404;
						return;
					}
					if (!bySession.TryGetValue(sessionId, out var player)) throw new Refused(ErrorCode.Session_Timeout);
					recover(player);
					result = handlers[name](player, data);
				}
			} catch (Refused refused) {
				code = refused.Code;
				result = new JsonObject();
			} catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException) {
				code = ErrorCode.Parse_Failed;
				result = new JsonObject();
			}
			Console.WriteLine(name + " -> " + code);
			var reply = new JsonObject {
				["Param"] = new JsonObject {
					["Version"] = GameConfig.Version.ToString(), ["Supported"] = supported.ToString(), ["ResultCode"] = (int)code,
					["ServerTime"] = date(Now), ["SessionId"] = sessionId, ["Result"] = result,
				},
			};
			var bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		static readonly Dictionary<string, Func<Player, JsonObject, JsonObject>> handlers = new() {
			["EditUserName"] = editUserName, ["SendReviewIntention"] = sendReviewIntention, ["UpdateTutorialStep"] = updateTutorialStep,
			["BuyBait"] = buyBait, ["UploadMissionResult"] = uploadMissionResult, ["LotteryLuckyChance"] = lotteryLuckyChance,
			["DrawGacha"] = drawGacha, ["CompleteRewardCode"] = completeRewardCode, ["BuyItem"] = buyItem, ["ReceiveGift"] = receiveGift,
			["RecoverStamina"] = recoverStamina, ["ChallengeMission"] = challengeMission, ["GetRankingData"] = getRankingData,
		};

		// ---- endpoints ----

		static JsonObject launch(string appVersion) {
			if (!Version.TryParse(appVersion, out var version)) throw new Refused(ErrorCode.Invalid_Argument);
			if (version < supported) throw new Refused(ErrorCode.Need_Application_Update);
			return new JsonObject();
		}

		// A player is found by its social platform id, or by the device id when that is empty.
		static Player login(JsonObject data) {
			var social = text(data, "SocialPlatformId");
			var device = data["SystemInfo"] is JsonObject info ? text(info, "DeviceUniqueIdentifier") : "";
			var key = social != "" ? "social:" + social : device != "" ? "device:" + device : throw new Refused(ErrorCode.Invalid_Argument);
			if (byDevice.TryGetValue(key, out var found)) return found;
			var player = new Player {
				Id = byDevice.Count + 1, IsGuest = social == "", TutorialStep = tutorialStep,
				Stamina = MaxStamina, CatFood = StartCatFood, LastRecoverTime = Now, LimitedLimitDate = EventEnd,
			};
			player.InviteCode = "INV" + player.Id.ToString("D6");
			release(player, Stages[0]);
			if (Now < EventEnd) release(player, EventStage);
			byDevice[key] = player;
			return player;
		}

		static JsonObject loginResult(Player p) {
			var rewards = EventRewards.Where(_ => eventType == 0).Select(x => reward(x.Reward, new JsonObject { ["EventId"] = EventId, ["FromRank"] = x.From, ["ToRank"] = x.To }));
			var levels = LevelRewards.Where(_ => eventType == 1).Select(x => (x.Last, Json: reward(x.Reward, new JsonObject { ["EventId"] = EventId, ["BeatLevel"] = x.Level }))).ToList();
			var picks = EventRewards.Select(x => x.Reward).Where(_ => eventType == 0).Concat(LevelRewards.Select(x => x.Reward).Where(_ => eventType == 1)).Where(x => x.Type == 4);
			var result = eventResult(p);
			return new JsonObject {
				["MyData"] = new JsonObject {
					["Id"] = p.Id, ["Name"] = p.Name, ["DbCache"] = false, ["CatFood"] = p.CatFood, ["Stamina"] = p.Stamina,
					["MaxStamina"] = MaxStamina, ["LastRecoverTime"] = date(p.LastRecoverTime), ["IsGuest"] = p.IsGuest, ["InviteCode"] = p.InviteCode,
				},
				["News"] = new JsonArray(), ["UserCats"] = userCats(p), ["OneRecoverTime"] = OneRecoverTime, ["LimitedCatFood"] = limited(p),
				["UserBaites"] = userBaits(p), ["PlayableMission"] = missions(p), ["Gift"] = gifts(p), ["StageInfo"] = stages(p),
				["BaitShopItems"] = array(Rates.Select(x => new JsonObject { ["Id"] = x.Id, ["CatFood"] = x.CatFood, ["Type"] = x.Type, ["Bait"] = x.Bait })),
				["EventInfo"] = array(new[] { new JsonObject {
					["EventId"] = EventId, ["EventMissionIds"] = string.Join(",", EventSongs), ["Type"] = eventType, ["StageId"] = EventStage.Id,
					["StartDate"] = date(EventStart), ["EndDate"] = date(EventEnd), ["ViewStartDate"] = date(EventStart), ["ViewEndDate"] = date(EventEnd.AddDays(2)),
				} }),
				["UserEventInfo"] = array(new[] { userEvent(p) }),
				["EventPickUpRewardInfo"] = array(picks.Select(x => reward(x, new JsonObject { ["EventId"] = EventId }))),
				["EventAchievementRewardInfo"] = array(levels.Where(x => !x.Last).Select(x => x.Json)), ["LastEventAchievementRewardInfo"] = array(levels.Where(x => x.Last).Select(x => x.Json)),
				["RankingEventRewardInfo"] = array(rewards), ["RankingEventResult"] = result,
				["TutorialStep"] = p.TutorialStep, ["IsExam"] = exam, ["InviteRewardInfo"] = invites(p), ["IsShowReviewPopup"] = showReview(p),
			};
		}

		static JsonObject editUserName(Player p, JsonObject data) {
			var name = text(data, "Name").Trim();
			if (name == "") throw new Refused(ErrorCode.Invalid_Argument);
			if (name.Length > 10) throw new Refused(ErrorCode.Number_Of_Characters_Is_Too_Long);
			p.Name = name;
			return new JsonObject { ["ReplacedName"] = name };
		}

		static JsonObject sendReviewIntention(Player p, JsonObject data) {
			if (p.Reviewed) throw new Refused(ErrorCode.Already_Review);
			p.Reviewed = true;
			if (flag(data, "IsWriteIntention")) give(p, 3, 50, "レビューキャンペーン");
			return new JsonObject { ["Gift"] = gifts(p) };
		}

		// Steps run 1, 2, 3, then 0 (done).
		static JsonObject updateTutorialStep(Player p, JsonObject data) {
			p.TutorialStep = p.TutorialStep >= 1 && p.TutorialStep < 3 ? p.TutorialStep + 1 : 0;
			return new JsonObject { ["TutorialStep"] = p.TutorialStep, ["Gift"] = gifts(p) };
		}

		static JsonObject buyBait(Player p, JsonObject data) {
			var rate = Rates.FirstOrDefault(x => x.Id == text(data, "BaitId")) ?? throw new Refused(ErrorCode.Item_Type_Not_Found);
			if (p.CatFood < rate.CatFood) throw new Refused(ErrorCode.Not_Enough_CatFood);
			p.CatFood -= rate.CatFood;
			p.Baits[rate.Type == 1 ? 3 : rate.Type + 2] += rate.Bait;
			return new JsonObject { ["UserBaites"] = userBaits(p), ["CatFood"] = p.CatFood };
		}

		static JsonObject challengeMission(Player p, JsonObject data) {
			var stage = playable(p, text(data, "StageId"), text(data, "MissionId"), (int)number(data, "Difficulty"));
			int catmint = (int)number(data, "BaitType"), toy = (int)number(data, "FeatherToyType");
			var need = NeedStamina[(int)number(data, "Difficulty")];
			if (catmint < 0 || catmint > 3 || (toy != 0 && (toy < 4 || toy > 6))) throw new Refused(ErrorCode.Item_Type_Not_Found);
			if (p.Stamina < need) throw new Refused(ErrorCode.Not_Enough_Stamina);
			if ((catmint != 0 && p.Baits[catmint] < 10) || (toy != 0 && p.Baits[toy] < 1)) throw new Refused(ErrorCode.Not_Enough_Bait);
			if (p.Stamina >= MaxStamina) p.LastRecoverTime = Now;
			p.Stamina -= need;
			if (catmint != 0) p.Baits[catmint] -= 10;
			if (toy != 0) p.Baits[toy] -= 1;
			// Each common cat comes twice, once more per catmint grade; the rare cat by the toy's chance.
			var cats = stage.Cats.Select(x => new JsonObject { ["Id"] = x, ["Count"] = 2 + catmint }).ToList();
			if (random.Next(100) < new[] { 10, 0, 0, 0, 30, 60, 100 }[toy]) cats.Add(new JsonObject { ["Id"] = stage.RareCat, ["Count"] = 1 });
			return new JsonObject {
				["MyData"] = stamina(p), ["Cats"] = array(cats), ["BaitType"] = catmint, ["BaitCount"] = catmint != 0 ? 10 : 0,
				["UserBaites"] = userBaits(p), ["CatAppearanceFrequency"] = CatAppearanceFrequency,
			};
		}

		static JsonObject uploadMissionResult(Player p, JsonObject data) {
			var difficulty = (int)number(data, "Difficulty");
			var mission = text(data, "MissionId");
			var stage = playable(p, text(data, "StageId"), mission, difficulty);
			var play = new Play {
				Score = number(data, "Score"), MaxCombo = number(data, "MaxCombo"), Perfect = number(data, "PerfectCount"),
				Great = number(data, "GreatCount"), Good = number(data, "GoodCount"), Bad = number(data, "BadCount"), Miss = number(data, "MissCount"),
			};
			p.Plays++;
			// A play during the tutorial moves it a phase on: its result shows phase 2, the next play's phase 3.
			if (p.TutorialStep == 1 || p.TutorialStep == 2) p.TutorialStep++;
			var ids = data["CatIds"] as JsonArray ?? new JsonArray();
			var counts = data["CatCounts"] as JsonArray ?? new JsonArray();
			for (var i = 0; i < ids.Count && i < counts.Count; i++) {
				var id = ids[i]?.GetValue<string>();
				if (stage.Cats.Contains(id) || stage.RareCat == id) addCat(p, id, (int)Math.Max(0, counts[i].GetValue<long>()));
			}
			var lucky = flag(data, "IsLuckyChance") ? p.LuckyCats : new List<string>();
			lucky.ForEach(x => addCat(p, x, 1));
			p.LuckyCats = new List<string>();
			var key = mission + "/" + difficulty;
			var isHighscore = play.Score > (p.Best.TryGetValue(key, out var old) ? old.Score : 0);
			if (isHighscore) p.Best[key] = play;
			var getBait = (int)(play.Perfect + play.Great) / 10;
			p.Baits[1] += getBait;
			if (play.Score > 0 && difficulty == p.MaxDifficulty[mission] && difficulty < 2) {
				p.MaxDifficulty[mission]++;
				give(p, 0, 1, "難度アンロック報酬");
			}
			// The stage's beat gauge rises by the notes hit; a full gauge is a level up with full stamina.
			var state = p.Stages[stage.Id];
			var progress = 0;
			var reserved = false;
			state.Gauge += play.Perfect + play.Great + play.Good;
			if (state.Level >= MaxBeatLevel) state.Gauge = Math.Min(state.Gauge, GaugePerLevel * (long)state.Level);
			else if (state.Gauge >= GaugePerLevel * (long)state.Level) {
				state.Gauge = Math.Min(state.Gauge - GaugePerLevel * state.Level, GaugePerLevel * (state.Level + 1) - 1);
				state.Level++;
				p.Stamina = Math.Max(p.Stamina, MaxStamina);
				p.LastRecoverTime = Now;
				give(p, 0, 1, "び〜とレベルアップボーナス");
				if (stage == EventStage && eventType == 1) foreach (var x in LevelRewards.Where(x => x.Level == state.Level)) give(p, x.Reward.Type, x.Reward.Count, "イベント報酬", x.Reward.ItemId);
				reserved = true;
				progress = 1;
				var next = Array.IndexOf(Stages, stage) + 1;
				if (state.Level >= UnlockLevel && next < Stages.Length && !p.Stages.ContainsKey(Stages[next].Id)) {
					release(p, Stages[next]);
					progress = 2;
				}
			}
			if (EventSongs.Contains(mission) && Now > EventStart && Now < EventEnd) {
				var e = p.EventPlay ??= new Play();
				e.Score += play.Score;
				e.MaxCombo = Math.Max(e.MaxCombo, play.MaxCombo);
				e.Perfect += play.Perfect; e.Great += play.Great; e.Good += play.Good; e.Bad += play.Bad; e.Miss += play.Miss;
			}
			return new JsonObject {
				["MyData"] = stamina(p), ["UserCats"] = userCats(p), ["LuckyChanceCat"] = array(lucky.GroupBy(x => x).Select(x => new JsonObject { ["Id"] = x.Key, ["Count"] = x.Count() })), ["UserBaites"] = userBaits(p),
				["PlayableMission"] = missions(p), ["GetBaitCount"] = getBait, ["ScoreRank"] = scoreRank(play, number(data, "TotalNoteCount")),
				["Gift"] = gifts(p), ["IsHighscore"] = isHighscore, ["StageProgressState"] = progress, ["IsResevedGift"] = reserved,
				["StageInfo"] = stages(p), ["UserEventInfo"] = userEvent(p), ["TutorialStep"] = p.TutorialStep,
				["EventMissionIds"] = string.Join(",", EventSongs), ["IsShowReviewPopup"] = showReview(p),
			};
		}

		// One draw in three wins three of the stage's cats, given with the next upload that asks for them.
		static JsonObject lotteryLuckyChance(Player p, JsonObject data) {
			var stage = AllStages.FirstOrDefault(x => x.Id == text(data, "StageId") && p.Stages.ContainsKey(x.Id)) ?? throw new Refused(ErrorCode.Invalid_Argument);
			var pool = stage.Cats.Append(stage.RareCat).ToArray();
			var won = random.Next(3) == 0;
			p.LuckyCats = won ? Enumerable.Range(0, 3).Select(_ => pool[random.Next(pool.Length)]).ToList() : new List<string>();
			return new JsonObject { ["IsLottery"] = won, ["CatIds"] = new JsonArray(p.LuckyCats.Select(x => (JsonNode)x).ToArray()) };
		}

		// Each ticket brings one cat food (one in five) or one catmint, sent as gifts.
		static JsonObject drawGacha(Player p, JsonObject data) {
			var count = (int)number(data, "DrawCount");
			if (count <= 0) throw new Refused(ErrorCode.Invalid_Argument);
			var food = Enumerable.Range(0, count).Count(_ => random.Next(5) == 0);
			if (food > 0) give(p, 0, food, "ねこびチケット");
			if (count - food > 0) give(p, 1, count - food, "ねこびチケット");
			return new JsonObject { ["Gift"] = gifts(p), ["GetBait"] = count - food, ["GetCatFood"] = food };
		}

		static JsonObject completeRewardCode(Player p, JsonObject data) {
			var input = text(data, "InputCode").Trim();
			// Another player's invite code, one per player, gives the inviter the same reward, shown at its next login.
			var inviter = byDevice.Values.FirstOrDefault(x => x != p && string.Equals(x.InviteCode, input, StringComparison.OrdinalIgnoreCase));
			var code = inviter != null ? InviteReward : RewardCodes.FirstOrDefault(x => string.Equals(x.Code, input, StringComparison.OrdinalIgnoreCase)) ?? throw new Refused(ErrorCode.Not_Found_Serial_Code);
			if (!p.UsedCodes.Add(code.Code)) throw new Refused(inviter != null ? ErrorCode.Already_Input_Invite_Core : ErrorCode.Already_Used_Serial_Code);
			if (inviter != null) { give(inviter, code.Type, code.Count, "招待報酬", code.ItemId); inviter.Invites++; }
			var isNew = code.Type == 4 && !p.Cats.ContainsKey(code.ItemId);
			give(p, code.Type, code.Count, "シリアルコード", code.ItemId);
			return new JsonObject { ["Reward"] = array(new[] { reward(code, new JsonObject { ["IsNew"] = isNew }) }), ["Gift"] = gifts(p) };
		}

		static JsonObject buyItem(Player p, JsonObject data) {
			var product = Products.FirstOrDefault(x => x.Id == text(data, "ProductId"));
			if (product.Id == null) throw new Refused(ErrorCode.Item_Type_Not_Found);
			if (!transactions.Add(text(data, "TransactionID"))) throw new Refused(ErrorCode.Payment_Already_Received);
			p.CatFood += product.CatFood;
			return new JsonObject { ["CatFood"] = p.CatFood };
		}

		static JsonObject receiveGift(Player p, JsonObject data) {
			var ids = (data["GiftIds"] as JsonArray ?? new JsonArray()).Select(x => x.GetValue<long>()).Distinct().ToList();
			var chosen = ids.Select(id => p.Gifts.FirstOrDefault(x => x.Id == id) ?? throw new Refused(ErrorCode.Not_Found_Gift)).ToList();
			// A chosen gift past its limit is dropped unreceived and counted as expired.
			var expired = chosen.Where(x => x.LimitDate < Now).ToList();
			expired.ForEach(x => p.Gifts.Remove(x));
			foreach (var gift in chosen.Except(expired)) {
				if (gift.Type == 0) p.CatFood += gift.Count;
				else if (gift.Type == 4) addCat(p, gift.CatId, gift.Count);
				else if (gift.Type == 5) { p.LimitedCatFood += gift.Count; p.LimitedEventId = EventId; p.LimitedLimitDate = EventEnd; }
				else p.Baits[gift.Type <= 3 ? gift.Type : gift.Type - 2] += gift.Count;
				p.Gifts.Remove(gift);
			}
			return new JsonObject {
				["Gift"] = gifts(p), ["CatFood"] = p.CatFood, ["LimitedCatFood"] = limited(p), ["UserBaits"] = userBaits(p),
				["UserCats"] = userCats(p), ["ExpiredGiftCount"] = expired.Count,
			};
		}

		// ItemType 0 spends a cat food, 5 a limited cat food, to fill the stamina.
		static JsonObject recoverStamina(Player p, JsonObject data) {
			var type = (int)number(data, "ItemType");
			if (type != 0 && type != 5) throw new Refused(ErrorCode.Item_Type_Not_Found);
			if (p.Stamina >= MaxStamina) throw new Refused(ErrorCode.Enough_Stamina);
			if (type == 5 && p.LimitedCatFood > 0 && p.LimitedLimitDate < Now) throw new Refused(ErrorCode.Limited_Over_Event_Catfood);
			if ((type == 0 ? p.CatFood : p.LimitedCatFood) < 1) throw new Refused(ErrorCode.Not_Enough_CatFood);
			if (type == 0) p.CatFood--;
			else p.LimitedCatFood--;
			p.Stamina = MaxStamina;
			p.LastRecoverTime = Now;
			var my = stamina(p);
			my["CatFood"] = p.CatFood;
			return new JsonObject { ["MyData"] = my, ["LimitedCatFood"] = limited(p) };
		}

		// SortType 1 ranks the players' high scores on the song, 2 their totals in the event.
		// StartIndex -1 asks for the ten rows around the player, otherwise ten rows from that index.
		static JsonObject getRankingData(Player p, JsonObject data) {
			var list = ranking(text(data, "MissionId"), text(data, "EventId"), (int)number(data, "SortType"));
			var mine = list.FindIndex(x => x.Player == p);
			var start = (int)number(data, "StartIndex");
			if (start < 0) start = Math.Max(0, mine - 5);
			return new JsonObject {
				["Ranker"] = array(list.Skip(start).Take(10).Select(x => new JsonObject {
					["Id"] = x.Player.Id, ["Name"] = x.Player.Name, ["Score"] = x.Play.Score, ["MaxCombo"] = x.Play.MaxCombo,
					["PerfectCount"] = x.Play.Perfect, ["GreatCount"] = x.Play.Great, ["GoodCount"] = x.Play.Good,
					["BadCount"] = x.Play.Bad, ["MissCount"] = x.Play.Miss,
				})),
				["MyData"] = new JsonObject { ["Rank"] = mine < 0 ? -1 : mine + 1, ["Score"] = mine < 0 ? 0 : list[mine].Play.Score },
			};
		}

		// ---- rules shared by the endpoints ----

		static void release(Player p, StageData stage) {
			p.Stages[stage.Id] = new StageState { Level = beatLevel };
			foreach (var song in stage.Songs) p.MaxDifficulty.TryAdd(song, 0);
		}

		static StageData playable(Player p, string stageId, string mission, int difficulty) {
			var stage = AllStages.FirstOrDefault(x => x.Id == stageId && p.Stages.ContainsKey(x.Id));
			if (stage == null || !stage.Songs.Contains(mission) || difficulty < 0 || difficulty > p.MaxDifficulty[mission]) throw new Refused(ErrorCode.Invalid_Argument);
			if (stage == EventStage && Now >= EventEnd) throw new Refused(ErrorCode.Event_Already_Finish);
			return stage;
		}

		// Stamina comes back one point per OneRecoverTime minutes up to the maximum.
		static void recover(Player p) {
			if (p.Stamina >= MaxStamina) return;
			var points = (int)((Now - p.LastRecoverTime).TotalMinutes / OneRecoverTime);
			p.Stamina = Math.Min(MaxStamina, p.Stamina + points);
			p.LastRecoverTime = p.Stamina >= MaxStamina ? Now : p.LastRecoverTime.AddMinutes(points * OneRecoverTime);
		}

		static void addCat(Player p, string id, int count) => p.Cats[id] = p.Cats.GetValueOrDefault(id) + count;

		static void give(Player p, int type, int count, string reason, string catId = "") {
			p.Gifts.Add(new Gift { Id = ++lastGiftId, Type = type, Count = count, CatId = catId ?? "", Reason = reason, GetDate = Now, LimitDate = Now.AddDays(30) });
		}

		static bool showReview(Player p) => !p.Reviewed && p.Plays >= 3;

		// The invite rewards earned since the last login, told once.
		static JsonArray invites(Player p) {
			var list = array(Enumerable.Repeat(InviteReward, p.Invites).Select(x => reward(x, new JsonObject())));
			p.Invites = 0;
			return list;
		}

		// GameModel's thresholds on (perfect + great/2 + good/4) / notes: 0 is D, 11 is SS.
		static int scoreRank(Play play, long notes) {
			var rate = notes > 0 ? (play.Perfect + play.Great / 2.0 + play.Good / 4.0) / notes : 0;
			return new[] { 0.50, 0.55, 0.60, 0.65, 0.70, 0.75, 0.80, 0.85, 0.90, 0.95, 1.00 }.Count(x => rate >= x - 1e-9);
		}

		static List<(Player Player, Play Play)> ranking(string mission, string eventId, int sortType) {
			return byDevice.Values
				.Select(p => (p, sortType == 2 ? (eventId == EventId ? p.EventPlay : null) : p.Best.Where(x => x.Key.StartsWith(mission + "/")).Select(x => x.Value).OrderByDescending(x => x.Score).FirstOrDefault()))
				.Where(x => x.Item2 != null).OrderByDescending(x => x.Item2.Score).ThenBy(x => x.p.Id).ToList();
		}

		// ---- the response's pieces ----

		static JsonObject stamina(Player p) => new JsonObject { ["Stamina"] = p.Stamina, ["LastRecoverTime"] = date(p.LastRecoverTime) };

		static JsonObject limited(Player p) => new JsonObject { ["Count"] = p.LimitedCatFood, ["EventId"] = p.LimitedEventId, ["LimitDate"] = date(p.LimitedLimitDate) };

		static JsonArray userCats(Player p) => array(p.Cats.Select(x => new JsonObject { ["Id"] = x.Key, ["Count"] = x.Value }));

		static JsonArray userBaits(Player p) => array(Enumerable.Range(1, 6).Select(x => new JsonObject { ["Type"] = x, ["Count"] = p.Baits[x] }));

		static JsonArray missions(Player p) => array(p.MaxDifficulty.SelectMany(x => Enumerable.Range(0, x.Value + 1).Select(d => new JsonObject { ["MissionId"] = x.Key, ["Difficulty"] = d, ["NeedStamina"] = NeedStamina[d] })));

		static JsonArray gifts(Player p) {
			return array(p.Gifts.Select(x => new JsonObject {
				["Id"] = x.Id, ["CatId"] = x.CatId, ["Name"] = ItemNames[x.Type], ["Count"] = x.Count, ["Type"] = x.Type, ["Reason"] = x.Reason,
				["SenderName"] = "運営", ["GetDate"] = date(x.GetDate), ["LimitDate"] = date(x.LimitDate),
			}));
		}

		static JsonArray stages(Player p) {
			return array(p.Stages.Where(x => x.Key != EventStage.Id || Now < EventEnd).OrderBy(x => x.Key == EventStage.Id).Select(x => {
				var stage = AllStages.First(s => s.Id == x.Key);
				return new JsonObject {
					["Id"] = x.Key, ["Category"] = stage == EventStage ? 2 : 0, ["CurrentBeatGauge"] = x.Value.Gauge, ["MaxBeatGauge"] = GaugePerLevel * (long)x.Value.Level,
					["BeatLevel"] = x.Value.Level, ["EncunterableCatIds"] = string.Join(",", stage.Cats), ["RareCatId"] = stage.RareCat, ["LimitDate"] = stage == EventStage ? date(EventEnd) : "",
				};
			}));
		}

		// Rank is zero-based, -1 before the player's first score in the event. The beat level is the
		// event stage's in an achievement event; a ranking event has none (0).
		static JsonObject userEvent(Player p) {
			return new JsonObject {
				["EventId"] = EventId, ["Score"] = p.EventPlay?.Score ?? 0, ["Rank"] = ranking(null, EventId, 2).FindIndex(x => x.Player == p),
				["BeatLevel"] = eventType == 1 && p.Stages.TryGetValue(EventStage.Id, out var stage) ? stage.Level : 0,
			};
		}

		// Once a ranking event has ended, the player's first login after it tells their zero-based rank
		// and brings the reward of its band as a gift; otherwise rank -1.
		static JsonObject eventResult(Player p) {
			var rank = ranking(null, EventId, 2).FindIndex(x => x.Player == p);
			if (eventType != 0 || Now < EventEnd || rank < 0 || p.EventResultSeen) return new JsonObject { ["EventId"] = "", ["Score"] = 0, ["Rank"] = -1 };
			p.EventResultSeen = true;
			foreach (var x in EventRewards.Where(x => x.From <= rank && rank <= x.To)) give(p, x.Reward.Type, x.Reward.Count, "イベントランキング報酬", x.Reward.ItemId);
			return new JsonObject { ["EventId"] = EventId, ["Score"] = p.EventPlay.Score, ["Rank"] = rank };
		}

		static JsonObject reward(RewardData r, JsonObject extra) {
			var json = new JsonObject { ["ItemId"] = r.ItemId, ["Type"] = r.Type, ["Name"] = r.Name, ["Count"] = r.Count };
			foreach (var x in extra.ToList()) {
				extra.Remove(x.Key);
				json[x.Key] = x.Value;
			}
			return json;
		}

		static JsonArray array(IEnumerable<JsonObject> items) => new JsonArray(items.Select(x => (JsonNode)x).ToArray());

		static string date(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

		static string text(JsonObject json, string key) => json[key] is JsonValue value && value.TryGetValue(out string s) ? s : "";

		static long number(JsonObject json, string key) => json[key] is JsonValue value && value.TryGetValue(out long n) ? n : 0;

		static bool flag(JsonObject json, string key) => json[key] is JsonValue value && value.TryGetValue(out bool b) && b;
	}
}
