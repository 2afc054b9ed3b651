/*
 * Shows the player's rank progress. Rank and experience are stored in PlayerPrefs, rank sprites
 * come from Resources, and rank slots are spread over panels of up to 18 each. Start builds the
 * slots, draws the current and next rank, then applies experience saved under "newXP" once. When
 * experience reaches the current rank's threshold, the rank rises by one, its slot is unlocked and
 * a new-rank panel appears; accepting it grants 100 coins. Next, Foward and ExitOrBack page
 * between the two panels or close the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankHandler : MonoBehaviour {

    public GameObject slotPrefab;
    public GameObject[] panels;

    public Button rankButton;
    public Text text;

    public Sprite locked;
    public GameObject newRankPanel;

    /// <summary>
    /// The index in this array is the rank number; every lookup uses rank or a slot counter
    /// directly.
    /// </summary>
    Sprite[] ranksRes;

    int activePanel;
    Image actRank, nextRank;
    Slider slider;

    int rank;

    readonly int SLOT_MAX = 18;
    readonly int EXP_LVL = 50;

    void Awake() {
        ranksRes = Resources.LoadAll<Sprite>("ranks/");

        actRank = transform.FindChild("RankNow").GetComponent<Image>();
        nextRank = transform.FindChild("RankAfter").GetComponent<Image>();
        slider = transform.FindChild("Exp").GetComponent<Slider>();
    }

	void Start () {
        InitRanks();
        SetRank();
        SetExp(PlayerPrefs.GetInt("newXP", 0));
	}

	void Update () {}

    /// <summary>
    /// Initalize all ranks
    /// </summary>
    void InitRanks() {
        rank = PlayerPrefs.GetInt("rank", 0);
        rankButton.GetComponent<Image>().sprite = ranksRes[rank];
        slider.value = PlayerPrefs.GetInt("exp", 0);
        int loop = 0;

        // loop counts slots across all panels, so slot number loop shows rank loop. Slots at or
        // below the saved rank show their sprite and the rest show the locked sprite; for example,
        // rank 3 reveals slots 0 to 3.
        for (int i = 0; i < panels.Length; i++) {
            for (int j = 0; j < SLOT_MAX; j++) {
                GameObject slot = Instantiate(slotPrefab);
                slot.transform.SetParent(panels[i].transform, false);

                if (rank >= loop) 
                    slot.transform.GetChild(0).GetComponent<Image>().sprite = ranksRes[loop];
                else
                    slot.transform.GetChild(0).GetComponent<Image>().sprite = locked;

                loop++;
                if (loop == ranksRes.Length) break;
            }
        }
    }

    /// <summary>
    /// Set next rank in top left corner
    /// </summary>
    private void SetRank() {
        actRank.sprite = ranksRes[rank];

        // Below the final rank, the next rank is hidden behind the locked sprite. At the final
        // rank both images shift back, showing the previous rank and the final one.
        if (rank < ranksRes.Length - 1)
            nextRank.sprite = locked;
        else {
            actRank.sprite = ranksRes[rank-1];
            nextRank.sprite = ranksRes[rank];
        }
    }
    /// <summary>
    /// Set position's in panel
    /// </summary>
    private void UnlockRank() {
        // Slots 0 to 17 live on panels[0] and later ranks on panels[1]; for example, rank 20 maps
        // to child 2 of panels[1].
        if (rank < SLOT_MAX) {
            panels[0].transform.GetChild(rank).GetChild(0).GetComponent<Image>().sprite = ranksRes[rank];
        }
        else {
            panels[1].transform.GetChild(rank - SLOT_MAX).GetChild(0).GetComponent<Image>().sprite = ranksRes[rank];
        }
    }

    /// <summary>
    /// Update expirence
    /// </summary>
    /// <param name="exp">Gathered XP</param>
    public void SetExp(int exp) {
        int actualExp = PlayerPrefs.GetInt("exp", 0);
        actualExp += exp;
        // The threshold grows by 10 per rank: rank 0 needs 50 and rank 3 needs 80. Example: at
        // rank 2, saved 60 plus 15 gives 75, which is at least 70, so the rank becomes 3 and the
        // slider restarts at 0 out of 80.
        int max = EXP_LVL + rank * 10;
        slider.maxValue = max;

        // Only one rank is gained per call, and extra XP beyond the threshold is dropped because
        // saved exp resets to 0. The last rank is never passed.
        if (actualExp >= max && rank < ranksRes.Length - 1) {
            rank += 1;
            actRank.sprite = ranksRes[rank];
            slider.maxValue = EXP_LVL + rank * 10;
            slider.value = 0;
            SetRank();
            UnlockRank();
            ShowNewRank();
            PlayerPrefs.SetInt("rank", rank);
            PlayerPrefs.SetInt("exp", 0);
        }
        else {
            slider.value = actualExp;
            PlayerPrefs.SetInt("exp", actualExp);
        }
        // Clearing newXP means reopening this view doesn't apply the same experience again.
        PlayerPrefs.SetInt("newXP", 0);
    }

    void ShowNewRank() {
        CanvasGroup group = newRankPanel.GetComponent<CanvasGroup>();
        group.alpha = 1f;
        group.interactable = true;
        group.blocksRaycasts = true;
    }

    public void AcceptNewRank() {
        CanvasGroup group = newRankPanel.GetComponent<CanvasGroup>();
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
        ScoreManager.SetCoins(100);
        GameObject.Find("Armory").transform.FindChild("Coin").GetComponent<Animator>().SetTrigger("coin");

        FindObjectOfType<Armory>().UpdateCoinsTxt();
        // Reads the rank back from PlayerPrefs, which SetExp wrote when the rank rose.
        rankButton.GetComponent<Image>().sprite = ranksRes[PlayerPrefs.GetInt("rank", 0)];
    }

    public void Next() {
        panels[0].GetComponent<CanvasGroup>().alpha = 0f;
        panels[0].GetComponent<CanvasGroup>().interactable = false;

        panels[1].GetComponent<CanvasGroup>().alpha = 1;
        panels[1].GetComponent<CanvasGroup>().interactable = true;

        text.text = "2 | 2";
        activePanel = 1;
    }

    public void Foward() {
        panels[1].GetComponent<CanvasGroup>().alpha = 0f;
        panels[1].GetComponent<CanvasGroup>().interactable = false;

        panels[0].GetComponent<CanvasGroup>().alpha = 1;
        panels[0].GetComponent<CanvasGroup>().interactable = true;

        text.text = "1 | 2";
        activePanel = 0;
    }

    public void ExitOrBack() {
        // On the first page this hides the whole view through its CanvasGroup; on the second page
        // it returns to the first.
        if (activePanel == 0) {
            CanvasGroup group = GetComponent<CanvasGroup>();
            group.alpha = 0f;
            group.blocksRaycasts = false;
        }
        else {
            Foward();
        }
    }
}
