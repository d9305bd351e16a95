// Stand-in for the game's scene and prefab files: what they hold beyond what the start's scene list can say (a
// behaviour an object, one level of children): objects with several behaviours, children further down, and the
// serialized arrays a scene fills. Listed first in a scene's line, SceneContent gives each of the scene's behaviours
// below the part of its scene that it needs, in its Awake, before they wake, as loading the scene file would have.
// Prefab parts are kept by the prefab's name, for Resources.Load to build (Prefab).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class SceneContent : MonoBehaviour
{
	private const int LINE_UP_SLOTS = 26;

	private static readonly Dictionary<string, Action<Component>> Parts = new Dictionary<string, Action<Component>>
	{
		{ "CacheBehaviour", Cache },
		{ "AlbumPageBehaviour", AlbumPage },
		{ "SignedUpAlbumManager", SignedUpAlbum },
		{ "SignedUpLinedUpManager", SignedUpLinedUp },
		{ "SignedUpCardPopupBehaviour", c => { Stars(c); SpecialAbility(c); } },
		{ "PlayerPopupBehaviour", c => { Stars(c); SpecialAbility(c); } },
		{ "LineupManager", c => Set(c, "statistics", Many(c.transform, "Statistic", 4, T("LineUpStatisticsBehaviour"))) },
		{ "FieldManager", Field },
		{ "BenchManager", c => Bench(c, 6) },
		{ "CalledUpManager", c => Bench(c, 8) },
		{ "EnergyDrinkDragBehaviour", c => c.gameObject.tag = "Energy Drink" },
		{ "LineUpBehaviour", c => Many(c.transform, "Slot", LINE_UP_SLOTS, T("PreGameLineupPlayerBehaviour")) },
		{ "PacketsSceneBehaviour", Packets },
		{ "NotificationsSceneBehaviour", c => { Tab(c, "myTeam", "MyTeam"); Tab(c, "friends", "Friends"); Tab(c, "generic", "Generic"); } },
		{ "AchievementsCompBehaviour", c => Set(c, "gridRectTransList", Many(c.transform, "Row", 2, typeof(RectTransform))) },
		{ "AchievementCategoryInfoBehaviour", AchievementRewards },
		{ "QuestInfoBehaviour", QuestRewards },
		{ "DailyPrizesPopupBehaviour", c => Set(c, "daysAnimations", Enumerable.Range(1, 7).Select(i => new AnimationClip { name = "day_" + i }).ToArray()) },
		{ "ConfigSceneBehaviour", ConfigScene },
		{ "ConfigComponentBehaviour", ConfigOptions },
		{ "CreateCrestBehaviour", CreateCrest },
		{ "ConfirmationPopupBehaviour", ConfirmationRows },
		{ "FriendsPrizesPopupBehaviour", FriendsPrizes },
		{ "StadiumsBehaviour", Stadiums },
		{ "PreGameSceneBehaviour", PreGameScene },
		{ "PreGamePlayerBehaviour", PreGameSide },
		{ "PreGameTacticsBehaviour", c => Tactics(Get<Component>(c, "tacticsPopup")) },
		{ "GameManager", Match },
		{ "TutorialOnDemand", c => Put(c.transform, N("Page", T("TutorialPageBehaviour"))) },
		{ "ForcedTutorial", c => Put(c.transform, N("Page", T("TutorialPageBehaviour"))) },
		{ "StoryChapterBehaviour", Trophies },
		{ "StorySceneBehaviour", StoryPanels },
		{ "CompetitionBehaviourBase", c => c.gameObject.SetActive(false) },
		{ "StoryMatchDayScoreboardBehaviour", MatchDayScoreboard },
		{ "ThreeTeamsClassificationBehaviour", ThreeTeamsGroup },
		{ "SuperCupPlayPanelBehaviour", SuperCupPlayPanel },
		{ "TrainingsCompBehaviour", TrainingBars },
		{ "TraininSceneBehaviour", c => Tactics(Get<Component>(c, "tacticsComp")) },
		{ "StoryCompBehaviour", StoryCard },
		{ "CupClassificationBehaviour", c => Bracket(c, 1) },
		{ "TwoMatchesCupClassificationBehaviour", c => Bracket(c, 2) },
		{ "SuperCupClassificationBehaviour", c => Bracket(c, 2) },
		{ "CardPopupBehaviour", SpecialAbility },
		{ "LevelUpPopupBehaviour", LevelUpRows },
		{ "NotificationPopupBehaviour", c => { InHolder(c, "action1Text", "action1Button"); InHolder(c, "action2Text", "action2Button"); } },
		{ "NotificationsTopBarBehaviour", Badges },
	};

	private static readonly Dictionary<string, Action<GameObject>> Prefabs = new Dictionary<string, Action<GameObject>>
	{
		{ "Packet", Packet },
		{ "CrestElement", CrestElement },
		{ "MatchDayScoreboardItem", t => MatchDayScoreboard(t.AddComponent(T("StoryMatchDayScoreboardBehaviour"))) },
	};

	private void Awake()
	{
		Apply(Engine.AllObjects(true).Where(g => !g.transform.root.gameObject.mPersistent).SelectMany(g => g.GetComponents<Component>()).ToList());
	}

	private static void Apply(List<Component> components)
	{
		foreach (Component c in components)
		{
			Action<Component> part;
			if (Parts.TryGetValue(c.GetType().Name, out part)) part(c);
		}
	}

	/// <summary>A prefab's part, built into the template Resources.Load gives for it.</summary>
	public static void Prefab(GameObject template)
	{
		Action<GameObject> part;
		if (Prefabs.TryGetValue(template.name, out part)) part(template);
	}

	// ---- the parts ----

	/// <summary>The first scene's cache: its sprites, blank and named after their keys, and the positions' colours.</summary>
	private static void Cache(Component cache)
	{
		foreach (var sprites in new[] { ("lineUpRaritiesDictionary", "BRONZE SILVER GOLD NONE"), ("questsSpriteDictionary", "quest_matches quest_trainings quest_album"),
			("resourcesDictionary", "BASIC ADVANCED PREMIUM EQUIPMENTS CREDIT TICKET ENERGY_DRINK ENVELOPE OFFER SCOUT MEDIC LAWYER FIELD_ASSISTANT CARD_CREDITS"),
			("stadiumsDictionary", "s1 s2 s3"), ("storyCupsDictionary", "three_teams league cup two_match_cup"), ("tacticsDictionary", "1 2 3 4 5") })
		{
			IDictionary entries = Entries(cache, sprites.Item1);
			foreach (string key in sprites.Item2.Split(' ')) entries[key] = Sprite.Blank(key);
		}
		IDictionary positions = Entries(cache, "positionsDictionary");
		positions["GKP"] = (Color)new Color32(0xFB, 0xC0, 0x2D, 0xFF);
		positions["DEF"] = (Color)new Color32(0x19, 0x76, 0xD2, 0xFF);
		positions["MDF"] = (Color)new Color32(0x38, 0x8E, 0x3C, 0xFF);
		positions["STR"] = (Color)new Color32(0xD3, 0x2F, 0x2F, 0xFF);
		positions["ALL"] = Color.white;
	}

	/// <summary>The entries of a cache dictionary field.</summary>
	private static IDictionary Entries(Component c, string field)
	{
		object holder = Member(c, field).GetValue(c);
		return (IDictionary)holder.GetType().GetProperty("Dictionary").GetValue(holder);
	}

	private static void AlbumPage(Component page)
	{
		// 15 cards a page on a portrait screen; each slot's element holds the player, stadium and equipment views in this order.
		Transform container = Get<Transform>(page, "cardsContainer");
		for (int i = 0; i < 15; i++)
		{
			Put(container, N("Slot" + i, T("CardSlotBehaviour"), N("Element", T("AlbumPageElementBehaviour"),
				N("Player", T("VisualCardPlayer")), N("Stadium", T("VisualCardStadium")), N("Equipment", T("VisualCardEquipment")))));
		}
		foreach (string tabs in new[] { "filterTabsOn", "filterTabsOff", "filterLabels" })
		{
			Set(page, tabs, Many(page.transform, tabs, 5, typeof(Transform)).Select(t => t.gameObject).ToArray());
		}
		// A filter's tab off is its button.
		Ids(Get<GameObject[]>(page, "filterTabsOff").Select(t => t.AddComponent(T("IdentifiableButtonBehaviour"))).ToArray());
	}

	private static void SignedUpAlbum(Component window)
	{
		Buttons(Get<Transform>(window, "filtersButtonHolder"), 4);
		for (int i = 0; i < 10; i++) Put(window.transform, Slot(i));
	}

	private static void SignedUpLinedUp(Component window)
	{
		// 6 slots for the substitutes, 2 more in the columns for the not summoned, 5 more in the one for the line-up.
		Buttons(Get<Transform>(window, "benchsButtonHolder"), 3);
		for (int i = 0; i < 6; i++) Put(window.transform, Slot(i));
		Set(window, "lineupExtraColumns", new[] { Put(window.transform, N("LineUpColumn", Enumerable.Range(6, 5).Select(Slot).ToArray())) });
		Set(window, "notSummonedExtraColumns", new[] { Put(window.transform, N("NotSummonedColumn", Enumerable.Range(11, 2).Select(Slot).ToArray())) });
		// Each label sits in a badge that the window switches.
		Set(window, "emptySlotsLabels", Enumerable.Range(0, 3).Select(i => Many(Put(window.transform, N("EmptySlots" + i)).transform, "Label", 1, typeof(Text))[0]).ToArray());
		// A 4-4-2 on the pitch's slots: keeper, four defenders, four midfielders in the middle row, two strikers.
		Set(window, "clearLineUpPositions", new List<int> { 0, 1, 2, 4, 5, 11, 12, 14, 15, 22, 24 });
	}

	private static void Stars(Component popup)
	{
		Set(popup, "starImages", Many(popup.transform, "Star", 3, typeof(Image)));
		foreach (string tier in new[] { "bronzeStars", "silverStars", "goldenStars" })
		{
			Set(popup, tier, new[] { Sprite.Blank(tier + "Off"), Sprite.Blank(tier + "On") });
		}
	}

	/// <summary>The pitch's slots, and its eleven cards, whose pitch face carries the drag.</summary>
	private static void Field(Component field)
	{
		Many(field.transform, "FieldSlot", LINE_UP_SLOTS, T("FieldSlotBehaviour"));
		for (int i = 0; i < 11; i++) Put(field.transform, LineUpCard("FieldCard" + i, T("FieldCardBehaviour")));
	}

	/// <summary>A line-up card with its two faces, the player card and the pitch card (and what else the pitch face holds).</summary>
	private static GameObject LineUpCard(string name, params Type[] pitchFace)
	{
		GameObject card = N(name, T("LineUpCard"));
		Component lineUpCard = card.GetComponent(T("LineUpCard"));
		Get<GameObject>(lineUpCard, "playerCard").AddComponent(T("VisualCardPlayer"));
		GameObject face = Get<GameObject>(lineUpCard, "lineUpFieldCard");
		face.AddComponent(T("VisualCardLineUpField"));
		foreach (Type type in pitchFace) face.AddComponent(type);
		return card;
	}

	/// <summary>The bench's cards sit in the carousel of its "Cards" child: seven slots, a glow on the five shown. The
	/// carousel is a root of the scene's line listed before the benches, so it starts before them, as the game's script
	/// order has it.</summary>
	private static void Bench(Component bench, int cards)
	{
		bench.gameObject.AddComponent(T("ElementMovement"));
		Component carousel = Engine.AllObjects(true).Where(g => g.transform.parent == null).SelectMany(g => g.GetComponents(T("Carousel"))).First();
		carousel.gameObject.AddComponent(T("CarouselElementsTransformer"));
		carousel.name = "Cards";
		for (int i = 0; i < cards; i++) Put(Get<Transform>(carousel, "carouselContent"), LineUpCard("Card" + i));
		Transform slots = Get<Transform>(carousel, "slotsContent");
		for (int i = 0; i < 7; i++) Put(slots, i >= 1 && i <= 5 ? N("CarouselSlot" + i, typeof(Image)) : N("CarouselSlot" + i));
		Set(carousel, "interactableSlots", new[] { true, true, true, true, true });
		carousel.transform.SetParent(bench.transform, false);
	}

	/// <summary>The colour tabs' labels, and the buttons of the crest's four parts and of the jersey's three (crest_modes' and
	/// jersey_element's order).</summary>
	private static void CreateCrest(Component crest)
	{
		Set(crest, "colorTabsParamLabels", Many(crest.transform, "ColorTabLabel", 2, typeof(Text)));
		Buttons(Get<GameObject>(crest, "crestMode").transform, 4);
		Buttons(Get<GameObject>(crest, "jerseyMode").transform, 3);
	}

	/// <summary>A notifications tab's panel is the object its list sits on.</summary>
	private static void Tab(Component scene, string tab, string list)
	{
		Set(scene, tab + "Component", Engine.AllObjects(true).First(g => g.GetComponents(T(list + "NotificationsBehaviour")).Length > 0));
	}

	private static void Packets(Component scene)
	{
		Many(Get<Transform>(scene, "slotsContent"), "PacketSlot", 5, typeof(Transform));
		Set(scene, "packetMaterials", Materials("Packet"));
		Set(scene, "backMaterials", Materials("Back"));
	}

	private static void Packet(GameObject template)
	{
		Set(template.AddComponent(T("PacketBehaviour")), "cardBackMaterials", Materials("CardBack"));
		for (int i = 0; i < 5; i++)
		{
			var card = new GameObject("Card" + i, false) { mBlank = true, mPrefab = true };
			card.transform.SetParent(template.transform, false);
			card.AddComponent<BoxCollider>();
			Set(card.AddComponent(T("PacketCardBehaviour")), "animClips", new[] { "open", "select", "float", "leave" }.Select(n => new AnimationClip { name = "card_" + n }).ToArray());
		}
	}

	/// <summary>The tabs switch between the options and the help beside them.</summary>
	private static void ConfigScene(Component scene)
	{
		Set(scene, "optionsComponent", scene.GetComponentsInChildren(T("ConfigComponentBehaviour"), true)[0].gameObject);
		Set(scene, "helpComponent", scene.GetComponentsInChildren(T("HelpComponentBehaviour"), true)[0].gameObject);
	}

	/// <summary>Sound and music step between the keys "yes" and "no".</summary>
	private static void ConfigOptions(Component config)
	{
		foreach (string option in new[] { "soundOption", "musicOption" })
		{
			Set(Get<Component>(config, option), "optionValues", new[] { "yes", "no" });
		}
	}

	/// <summary>A milestone and a progress bar for each of the three friends prizes; a milestone's icons are the
	/// seven rewards' (credits, tickets, energy drinks, then the four envelopes).</summary>
	private static void FriendsPrizes(Component popup)
	{
		for (int i = 0; i < 3; i++)
		{
			Component milestone = Put(popup.transform, N("Milestone" + i, T("FriendPrizeMilestoneBehaviour"))).GetComponent(T("FriendPrizeMilestoneBehaviour"));
			Set(milestone, "numOrder", i);
			Set(milestone, "rewardSprites", Enumerable.Range(0, 7).Select(r => Sprite.Blank("reward" + r)).ToList());
			Put(popup.transform, N("Progress" + i, T("FriendPrizesProgressItemBehaviour")));
		}
	}

	/// <summary>The carousel holds a stadium for each of the three stadium cards, a hundred apart.</summary>
	private static void Stadiums(Component stadiums)
	{
		Transform carousel = Get<Component>(stadiums, "carousel").transform;
		for (int i = 0; i < 3; i++)
		{
			Put(carousel, N("Stadium" + i, T("StadiumComponent"))).transform.localPosition = new Vector3(100 * i, 0, 0);
		}
	}

	/// <summary>Each amount the confirmation can list sits in a row of its own, and the rows are its items.</summary>
	private static void ConfirmationRows(Component popup)
	{
		string[] amounts = { "envelopeBasicAmount", "envelopeAdvancedAmount", "envelopePremiumAmount", "envelopeEquipmentAmount", "cardCreditsAmount",
			"creditsAmount", "ticketsAmount", "energyDrinksAmount", "scoutAmount", "medicAmount", "lawyerAmount", "fieldAssistantAmount" };
		Set(popup, "items", amounts.Select(a => InHolder(popup, a)).ToArray());
	}

	/// <summary>A player's special ability: its name and description sit in its panel.</summary>
	private static void SpecialAbility(Component popup)
	{
		InHolder(popup, "specialAbilityName", "specialAbility");
		InHolder(popup, "specialAbilityDescription", "specialAbility");
	}

	/// <summary>The level-up's gains each in a row of their own; a helper's amount in its panel, the stadium's name in its.</summary>
	private static void LevelUpRows(Component popup)
	{
		foreach (string gain in new[] { "tickets", "energyDrinks", "envelopes" }) InHolder(popup, gain);
		foreach (string helper in new[] { "medic", "lawyer", "scout", "fieldAssistant" }) InHolder(popup, helper + "AmountLabel", helper + "Panel");
		InHolder(popup, "stadiumName", "stadiumPanel");
	}

	/// <summary>Each tab's unread count sits in its badge (the tab's on and off faces, the friends tab's two off ones).</summary>
	private static void Badges(Component bar)
	{
		foreach (string badge in new[] { "myTeamNotReadOff", "myTeamNotReadOn", "friendsNotReadOffLeft", "friendsNotReadOffRight", "friendsNotReadOn",
			"generalNotReadOff", "generalNotReadOn" })
		{
			InHolder(bar, badge.Replace("NotRead", "NotReadLabel"), badge);
		}
	}

	/// <summary>A tile's three layers: filling, pattern and frame.</summary>
	private static void CrestElement(GameObject template)
	{
		var images = new List<Image>();
		for (int i = 0; i < 3; i++)
		{
			var layer = new GameObject("Layer" + i, false) { mBlank = true, mPrefab = true };
			layer.transform.SetParent(template.transform, false);
			images.Add(layer.AddComponent<Image>());
		}
		Set(template.AddComponent(T("CrestElementBehaviour")), "elementImages", images);
	}

	/// <summary>The line-up (its manager, pitch, benches, carousels and popups) opens over the pre-game in a panel of its own,
	/// which its manager shows and hides.</summary>
	private static void PreGameScene(Component scene)
	{
		string[] lineUp = { "LineupManager", "FieldManager", "BenchManager", "CalledUpManager", "Carousel", "PlayerPopupBehaviour",
			"NoEnergyDrinksPopup", "EnergyDrinkDragBehaviour" };
		GameObject panel = N("LineUpPanel");
		foreach (GameObject root in Engine.AllObjects(true).Where(g => g.mListed && g.transform.parent == null).ToList())
		{
			if (root.GetComponents<Component>().Any(c => lineUp.Contains(c.GetType().Name))) root.transform.SetParent(panel.transform, false);
		}
		panel.SetActive(true);
	}

	/// <summary>A side of the pre-game: its four statistic bars, and its line-up's pitch of slots with the rarities' sprites.</summary>
	private static void PreGameSide(Component side)
	{
		Component statistics = Get<Component>(side, "statisticsBehaviour");
		Set(statistics, "statisticBars", Many(statistics.transform, "Bar", 4, T("LineUpStatisticsBehaviour")));
		Component lineup = Get<Component>(side, "lineupBehaviour");
		Set(lineup, "lineupRarities", new[] { "BRONZE", "SILVER", "GOLD", "NONE" }.Select(Sprite.Blank).ToArray());
		Many(lineup.transform, "Slot", LINE_UP_SLOTS, T("PreGameLineupPlayerBehaviour"));
	}

	/// <summary>The match: the header's animated child, and the tactic names that show once the cards are turned.</summary>
	private static void Match(Component game)
	{
		Put(game.transform, N("Header", N("Formations", typeof(Animator))));
		foreach (string name in new[] { "team1TacticName", "team2TacticName" })
		{
			Get<Component>(game, name).gameObject.SetActive(false);
		}
	}

	/// <summary>A chapter's two trophies, each with its current, blocked and completed icons (in trophy_state's order).</summary>
	private static void Trophies(Component chapter)
	{
		foreach (Component trophy in Many(chapter.transform, "Trophy", 2, T("StoryTrophyBehaviour")))
		{
			Set(trophy, "iconList", Many(trophy.transform, "Icon", 3, typeof(Transform)).Select(t => t.gameObject).ToArray());
		}
	}

	/// <summary>Each trophy type's panel holds its match days and its classification (with their own parts).</summary>
	private static void StoryPanels(Component scene)
	{
		foreach (var panel in new[] { ("threeTeamsPanel", "ThreeTeams"), ("leaguePanel", "League"), ("cupPanel", "Cup"), ("twoMatchesCupPanel", "TwoMatchesCup") })
		{
			Transform holder = Get<Component>(scene, panel.Item1).transform;
			foreach (string part in new[] { "MatchDayBehaviour", "ClassificationBehaviour" })
			{
				Apply(Put(holder, N(panel.Item2 + part, T(panel.Item2 + part))).GetComponentsInChildren<Component>(true).ToList());
			}
		}
	}

	/// <summary>The story card's chapter name, shown while the story is in progress.</summary>
	private static void StoryCard(Component card)
	{
		Set(card, "chapterNameLabels", Many(Get<GameObject>(card, "storyInProgress").transform, "ChapterName", 1, typeof(TMPro.TextMeshProUGUI)));
	}

	/// <summary>A match row: the user's and the bot's team at home and away, and its score.</summary>
	private static void MatchDayScoreboard(Component row)
	{
		foreach (string slot in new[] { "userHomeResult", "userAwayResult", "botHomeResult", "botAwayResult" })
		{
			Set(row, slot, Many(row.transform, slot, 1, T("StoryMatchDayResultTeamBehaviour"))[0]);
		}
		Scoreboards(row.transform, "Score", 1);
	}

	/// <summary>The three teams' crests, and the three matches' scores seen from the home and from the away side.</summary>
	private static void ThreeTeamsGroup(Component group)
	{
		foreach (string crest in new[] { "userCrest", "rival1Crest", "rival2Crest" })
		{
			Set(group, crest, Many(group.transform, crest, 1, T("CrestVisualBehaviour")));
		}
		foreach (string scores in new[] { "scoreboardListNormal", "scoreboardListInverse" })
		{
			var list = (System.Collections.IList)Activator.CreateInstance(Member(group, scores).FieldType);
			foreach (Component score in Scoreboards(group.transform, scores, 3)) list.Add(score);
			Set(group, scores, list);
		}
	}

	/// <summary>A cup of eight: each half of the bracket holds the quarter-finals' two matches and a semi-final's one,
	/// each with a score a leg.</summary>
	private static void Bracket(Component classification, int legs)
	{
		foreach (string half in new[] { "leftPanel", "rightPanel" })
		{
			for (int round = 0; round < 2; round++)
			{
				Transform panel = Put(Get<GameObject>(classification, half).transform, N("Round" + round, T("CupRoundPanelBehaviour"))).transform;
				foreach (Component row in Many(panel, "Match", 2 - round, T("StoryMatchDayScoreboardBehaviour")))
				{
					MatchDayScoreboard(row);
					if (legs > 1) Scoreboards(row.transform, "LegScore", 1);
				}
			}
		}
	}

	/// <summary>Scores, each with the two symbols a side that a missed match shows.</summary>
	private static Component[] Scoreboards(Transform parent, string name, int count)
	{
		Component[] scores = Many(parent, name, count, T("StoryScoreboardBehaviour"));
		foreach (Component score in scores)
		{
			Set(score, "homeSymbols", Many(score.transform, "HomeSymbol", 2, typeof(Image)));
			Set(score, "awaySymbols", Many(score.transform, "AwaySymbol", 2, typeof(Image)));
		}
		return scores;
	}

	/// <summary>The cup's prize popups' envelopes; a second score on the final, which plays two legs (the match row has one).</summary>
	private static void SuperCupPlayPanel(Component panel)
	{
		foreach (string popup in new[] { "rewardsPopupWin", "rewardsPopupLose" }) Set(Get<Component>(panel, popup), "packetMaterials", Materials("Packet"));
		Scoreboards(Get<Component>(Get<Component>(panel, "classificationPanel"), "finalScoreboard").transform, "LegScore", 1);
	}

	/// <summary>The four bars, each of four segments with a milestone at its end and the empty state's icon first (and a
	/// button for each, by its number).</summary>
	private static void TrainingBars(Component trainings)
	{
		foreach (string name in new[] { "recuperationBar", "progressionBar", "definitionBar", "physicalBar" })
		{
			Component bar = Get<Component>(trainings, name);
			Buttons(bar.transform, 5);
			Set(bar, "milestoneGlowList", Many(bar.transform, "Glow", 4, typeof(Image)).Cast<Image>().ToList());
			Set(bar, "barFillingList", Many(bar.transform, "Filling", 4, typeof(Image)).Cast<Image>().ToList());
			Set(bar, "milestoneIcon", Many(bar.transform, "Icon", 5, typeof(Image)).Cast<Image>().ToList());
			Set(bar, "milestoneTitleList", Enumerable.Repeat("", 5).ToList());
			Set(bar, "milestoneDescriptionsList", Enumerable.Repeat("", 5).ToList());
		}
	}

	/// <summary>The five tactics, in their ids' order, each with its name's text key.</summary>
	private static void Tactics(Component tactics)
	{
		Type type = T("TacticBehaviour");
		IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
		for (int i = 1; i <= 5; i++)
		{
			GameObject go = N("Tactic" + i, type);
			Component tactic = go.GetComponent(type);
			Set(tactic, "id", i);
			Set(tactic, "tacticName", "tactic_" + i);
			list.Add(Put(tactics.transform, go).GetComponent(type));
		}
		Set(tactics, "tacticsList", list);
	}

	/// <summary>A quest's three reward slots, each with an icon for every reward type, in reward_t's order.</summary>
	private static void QuestRewards(Component quest)
	{
		foreach (Component reward in Many(quest.transform, "Reward", 3, T("QuestRewardBehaviour")))
		{
			Set(reward, "rewardsList", Many(reward.transform, "Icon", 8, typeof(Transform)).Select(t => t.gameObject).ToList());
		}
	}

	/// <summary>The credits, energy drinks and tickets slots of an achievement's rewards.</summary>
	private static void AchievementRewards(Component info)
	{
		Component[] slots = Many(info.transform, "Reward", 3, typeof(Transform));
		Set(info, "rewardsObjects", slots.Select(t => t.gameObject).ToArray());
		Set(info, "rewardAmounts", slots.Select(t => Put(t.transform, N("Amount", typeof(Text))).GetComponent<Text>()).ToArray());
	}

	// ---- building ----

	/// <summary>A blank object, inactive until put in place, with its children and then its behaviours (GameObject,
	/// GameObject[] and Type parts).</summary>
	private static GameObject N(string name, params object[] parts)
	{
		var go = new GameObject(name) { mBlank = true };
		go.SetActive(false);
		foreach (GameObject child in parts.SelectMany(p => p as GameObject[] ?? (p is GameObject g ? new[] { g } : new GameObject[0])))
		{
			child.transform.SetParent(go.transform, false);
			child.SetActive(true);
		}
		foreach (Type type in parts.OfType<Type>()) go.AddComponent(type);
		return go;
	}

	private static GameObject Put(Transform parent, GameObject node)
	{
		node.transform.SetParent(parent, false);
		node.SetActive(true);
		return node;
	}

	private static Component[] Many(Transform parent, string name, int count, Type type)
	{
		return Enumerable.Range(0, count).Select(i => Put(parent, N(name + i, type)).GetComponent(type)).ToArray();
	}

	/// <summary>Puts a label (a field's object) into what the code shows and hides for it: another field's object, or
	/// else a row of its own; gives that holder.</summary>
	private static GameObject InHolder(Component c, string label, string holder = null)
	{
		GameObject row = holder == null ? Put(c.transform, N(label + "Row")) : Get<GameObject>(c, holder);
		Get<Component>(c, label).transform.SetParent(row.transform, false);
		return row;
	}

	private static GameObject Slot(int i)
	{
		return N("Slot" + i, T("WindowSlotBehaviour"), N("Player", T("SignedUpPlayerBehaviour"), T("VisualCardLineUpField")));
	}

	private static void Buttons(Transform holder, int count)
	{
		Ids(Many(holder, "Button", count, T("IdentifiableButtonBehaviour")));
	}

	/// <summary>Numbers buttons in their order.</summary>
	private static void Ids(Component[] buttons)
	{
		for (int i = 0; i < buttons.Length; i++) buttons[i].GetType().GetProperty("ButtonId").SetValue(buttons[i], i);
	}

	private static Material[] Materials(string name)
	{
		return Enumerable.Range(0, 4).Select(i => new Material { name = name + i }).ToArray();
	}

	private static T Get<T>(Component c, string field) where T : class
	{
		return Member(c, field).GetValue(c) as T;
	}

	/// <summary>Sets a serialized field; an array is copied into one of the field's element type.</summary>
	private static void Set(Component c, string field, object value)
	{
		FieldInfo f = Member(c, field);
		Array array = value as Array;
		if (array != null && array.GetType() != f.FieldType)
		{
			value = Array.CreateInstance(f.FieldType.GetElementType(), array.Length);
			Array.Copy(array, (Array)value, array.Length);
		}
		f.SetValue(c, value);
	}

	/// <summary>A behaviour of the game by its name.</summary>
	private static Type T(string name)
	{
		return typeof(SceneContent).Assembly.GetType(name);
	}

	private static FieldInfo Member(Component c, string field)
	{
		return Engine.InstanceFields(c.GetType()).First(f => f.Name == field);
	}
}
