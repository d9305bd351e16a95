/*
 * Drives the ranking scene. On Start it subscribes to ticket changes, checks the offer popup and
 * loads data with two chained backend calls. Prizes are fetched and parsed first; only on success
 * is the user's ranking info requested. Only then are the labels, crest, tickets and both
 * components filled. Toggles switch between the ranking and season panels, and the play and
 * refresh buttons ask the ranking component for rivals before playing their animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class RankingSceneBehaviour : MonoBehaviour {
	/// <summary>
	/// Serves as the prefix for the seasonRanking keys "week1" to "week4" and as the localization
	/// key for the week label.
	/// </summary>
	private	const	string		WEEK_NUMBER_KEY	= "week";

	private	const	int			NUM_CATEGORIES		= 3;
	/// <summary>
	/// Each of "week1" through "week4" must exist in seasonRanking, or the lookup throws.
	/// </summary>
	private	const	int			NUM_WEEKS			= 4;

	[SerializeField]
	private 	CrestVisualBehaviour	visualCrest;
	[SerializeField]
	private 	Text				userName;
	[SerializeField]
	private 	Text				weekLabel;
	[SerializeField]
	private 	Text				categoryLabel;
	[SerializeField]
	private 	Text				positionLabel;
	[SerializeField]
	private 	Text				tickets;
	[SerializeField]
	private	GameObject			rankingButtonOnText;
	[SerializeField]
	private	GameObject			rankingButtonOffText;
	[SerializeField]
	private	GameObject			seasonButtonOnText;
	[SerializeField]
	private	GameObject			seasonButtonOffText;

	[SerializeField]
	private	RankingComponentBehaviour	rankingComponent;
	[SerializeField]
	private	SeasonComponentBehaviour	seasonComponent;

	[SerializeField]
	private	Animator			rankingAnimator;
	[SerializeField]
	private	AnimationClip		playModeIn;
	[SerializeField]
	private	AnimationClip		playModeOut;
	[SerializeField]
	private	AnimationClip		refreshRivals;

	[SerializeField]
	private	TutorialManager		tutorial;

	private string TeamName {
		set {
			userName.text	= value;
		}
	}

	private int Tickets {
		set {
			tickets.text	= value.ToString();
		}
	}

// MONOBEHAVIOUR METHODS
	private void			Start() {
		// Paired with the removal in OnDestroy; without it, Account would keep calling into this
		// destroyed behaviour.
		Account.Instance.TicketsChange	+= OnTicketsChange;

		OffersPopupBehaviour.Instance.CheckOfferPopup();

		GetRankimgInfo();
	}

	private	void			GetRankimgInfo() {
		BackendRequests.GetRankingPrizes((ok, data) => {
			if	(ok) {
				Dictionary<string, object>	response	= (Dictionary<string, object>)data;
				
				List<object>				rankingPrizesResponse	= (List<object>)response["rankingPrizes"];
				List<object>				seasonPrizesResponse	= (List<object>)response["seasonPrizes"];
				
				List<RankingPrize>			rankingPrizes			= new List<RankingPrize>();
				List<Prize>					seasonPrizes			= new List<Prize>();
	
				for (int i = 0; i < rankingPrizesResponse.Count; i++) {
					Dictionary<string, object>	rankingPrizeResponse= (Dictionary<string, object>)rankingPrizesResponse[i];
					RankingPrize				prize				= new RankingPrize(rankingPrizeResponse);
					rankingPrizes.Add(prize);
				}

				// The array is indexed by category so season prizes land in category order
				// whatever order the server sends. Category 1 goes to slot 0 and category 3 to
				// slot 2. A category outside 1..Count throws IndexOutOfRangeException, and a
				// missing category leaves a null slot.
				Prize[]						seasonPrizesArray	= new Prize[seasonPrizesResponse.Count];
				for (int i = 0; i < seasonPrizesResponse.Count; i++) {
					Dictionary<string, object>	seasonPrizeResponse	= (Dictionary<string, object>)seasonPrizesResponse[i];

					int							category			= Convert.ToInt32(seasonPrizeResponse["category"]);
					List<object>				prizeResponse		= (List<object>)seasonPrizeResponse["prizes"];

					Prize						seasonPrize			= new Prize(new Dictionary<string, object>() {
						{"prizes", prizeResponse}
					});

					seasonPrizesArray[category-1]	= seasonPrize;
				}
				
				seasonPrizes				= seasonPrizesArray.ToList();

				// Nested so ranking info is requested only after the prizes are parsed. The lambda
				// captures rankingPrizes and seasonPrizes for the components.
				BackendRequests.GetUserRankingInfo ((ok2, data2) => {
					if	(ok2) {
						Dictionary<string, object>	rankingResponse	= data2	as	Dictionary<string, object>;

						// A successful response that is not a dictionary leaves the scene unfilled
						// and reports no error.
						if	(rankingResponse	!= null) {
							int							categoryData		= Convert.ToInt32(rankingResponse["category"]);
							// The category number is cast to Enums.Category_t, and its enum name
							// is used as the localization key.
							categoryLabel.text	= Localization.Instance.Get(((Enums.Category_t)categoryData).ToString());

							positionLabel.text	= Convert.ToInt32(rankingResponse["dailyPosition"])
															.ToString();

							Dictionary<string, object>	seasonRanking		= (Dictionary<string, object>)rankingResponse["seasonRanking"];
							List<Dictionary<string, object>>	seasonData	= new List<Dictionary<string, object>>();
							for (int week = 1; week <= NUM_WEEKS; week++) {
								string							weekNumber	= WEEK_NUMBER_KEY + week;
								// Weeks are added in order, so list index 0 is week 1, matching
								// the i + 1 numbering in SeasonComponentBehaviour.
								Dictionary<string, object>		weekData	= (Dictionary<string, object>)seasonRanking[weekNumber];
									seasonData.Add(weekData);
								
							}

							// numWeek is 1-based; SeasonComponentBehaviour turns it into sibling
							// index currentWeek - 1.
							int						currentWeek	= Convert.ToInt32(seasonRanking["numWeek"]);

							weekLabel.text	= Localization.Instance.Get(WEEK_NUMBER_KEY,
														Localization.StringModifier.TO_UPPER,
														new string[] {currentWeek.ToString()});

							visualCrest.DrawCrest	(Account.Instance.Crest);
							TeamName				= Account.Instance.TeamName;
							Tickets					= Account.Instance.Tickets;

							rankingComponent.InitRanking(rankingPrizes);
							seasonComponent.InitSeason	(currentWeek, seasonData, seasonPrizes);
						}
					}
					else {
						Dictionary<string, object> res	= data2 as Dictionary<string, object>;

						// Both failure branches report under the SCR_GET_ACHIEVEMENTS scenario
						// with no auth handling.
						ErrorHandler.Instance.ServerError	(Enums.SCRENARIO.SCR_GET_ACHIEVEMENTS,
																res, null,
																ErrorHandler.auth_type.none);
					}
				});
			}
			else {
				Dictionary<string, object> res	= data as Dictionary<string, object>;

				ErrorHandler.Instance.ServerError	(Enums.SCRENARIO.SCR_GET_ACHIEVEMENTS,
														res, null,
														ErrorHandler.auth_type.none);
			}
		});

	}

	private	void			OnDestroy() {
		// Account.Instance can already be gone when the scene is torn down, hence the null check
		// before unsubscribing.
		if	(Account.Instance	!= null) {
			Account.Instance.TicketsChange	-= OnTicketsChange;
		}
	}

	public	void			OnRankingToggleChange(bool toggle) {
		rankingButtonOnText.SetActive(toggle);
		rankingButtonOffText.SetActive(!toggle);
		
		rankingComponent.gameObject.SetActive(toggle);
	}

	public	void			OnSeasonToggleChange(bool toggle) {
		seasonButtonOnText.SetActive(toggle);
		seasonButtonOffText.SetActive(!toggle);

		// Only switching the season panel on plays the playModeOut clip, the same clip the back
		// button uses.
		if	(toggle) {
			rankingAnimator.Play(playModeOut.name);
		}
		
		seasonComponent.gameObject.SetActive(toggle);
	}

	public	void		ShowTutorialOnDemand() {
		tutorial.ShowTutorialOnDemand(0);
	}

	public	void		OnPlayButtonClicked() {
		rankingComponent.GetRivals (() => {
			// Layer -1 and normalized time 0 restart the clip from its beginning even if it is
			// already playing. The animation starts only after the rivals callback runs.
			rankingAnimator.Play(playModeIn.name, -1, 0.0f);
		});
	}

	public	void		RefreshRivals() {
		rankingComponent.GetRivals (() => {
			rankingAnimator.Play(refreshRivals.name, -1, 0.0f);
		});
	}

	public	void		OnBackFromPlayButtonClicked() {
		rankingAnimator.Play(playModeOut.name);
	}

	private	void		OnTicketsChange(int tickets) {
		Tickets	= tickets;
	}
}
