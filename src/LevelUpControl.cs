/*
 * Plays the level-up sequence: StartShine shows the shine and lifts the level panel to
 * Grid_Effects, AfterApear switches to the idle clip and starts CoinsRain. CoinsRain bursts coins
 * from high cells, adds their experience, then opens the reward panel and calls HideShine 1.5
 * seconds later, which puts the panel back on Grid. The Facebook buttons follow the login state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class LevelUpControl : MonoBehaviour {

    public GameObject shine;
    public GameObject particles;
    public GameObject lvlUpText;

    public GameObject RewardPanel;
    public Text RewardCoinsText;

    public Button connectFacebook;
    public Button shareFacebook;

    public Animation animation;    
    public Animation victoryAnimation;

    public ParticleSystem ps_idle;
    public ParticleSystem ps_boom;

    public void StartShine()
    {
        shine.SetActive(true);
        particles.SetActive(true);
        lvlUpText.SetActive(true);
        animation.Play("LevelUpShineApear");
        GameCore.uiManager.levelPanel.sortingLayerName = "Grid_Effects";
    }

    public void AfterApear()
    {
        animation.Play("LevelUpShineIdle");

        StartCoroutine (CoinsRain());
              
    }

    public IEnumerator CoinsRain()
    {              
        int coins = 0;
        int exp = 0;        
        
        lvlUpText.SetActive(true);

        List<Cell> allCells = new List<Cell>();

        foreach(List<Cell> cellrow in Grid.Instance.Cells)
        {
            foreach(Cell cell in cellrow)
            {
                allCells.Add(cell);
            }
        }

        // Sorted by rising level, so bursts go from the lowest qualifying cell upwards.
        List<Cell> sortedCells = allCells.OrderBy(x => x.level).ToList();

        for (int i = 0; i < sortedCells.Count; i++)
        {
            // Only cells more than three levels above the save level pay; at save level 4 a cell
            // needs level 8. Each burst is followed by a 0.07 second pause.
            if (sortedCells[i].level > ProgressManager.save.level + 3)
            {
                coins += ProgressManager.GetCoinsNum(sortedCells[i].level);
                exp += ProgressManager.GetExpNum(sortedCells[i].level);

                CoinGenerator.Instance.GenerateCoinsBoom(sortedCells[i].transform.position, ProgressManager.GetCoinsNum(sortedCells[i].level));
                
                yield return new WaitForSeconds(0.07f);
            }                
        }

        // Only experience goes into the save here; the coin total ends up in the reward text.
        ProgressManager.save.experience += exp;

        Statistic.Instance.SendLevelExperience(exp);

        yield return new WaitForSeconds(1.8f);

        RewardPanel.SetActive(true);

        UpdateRewardPanel();

        SoundManager.Active.PlayClip("slide_in");

        RewardCoinsText.text = "+" + coins.ToString();

        // Starts the Radie clip at 45 percent of its length.
        victoryAnimation["Radie"].time = victoryAnimation["Radie"].length * 0.45f;
        victoryAnimation.Play("Radie");

        Invoke("HideShine", 1.5f);

        if (FB.IsLoggedIn)
        {
            // The score sent is the save level plus one.
            FacebookInGame.Instance.SetScore(ProgressManager.save.level +1);
        }
    }

    public void UpdateRewardPanel()
    {
        shareFacebook.gameObject.SetActive(FB.IsLoggedIn);
        connectFacebook.gameObject.SetActive(!FB.IsLoggedIn);
    }

    public void HideShine()
    {
        shine.SetActive(false);
        particles.SetActive(false);        
        lvlUpText.SetActive(false);
        animation.Stop();
        GameCore.uiManager.levelPanel.sortingLayerName = "Grid";
    }

    public void OnNextLevelClick()
    {
        RewardPanel.SetActive(false);

        GameCore.uiManager.sagaView.SetVisible(false);
    }

}
