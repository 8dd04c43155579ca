/*
 * Drives the HUD: a kill-combo counter whose text and two images fade and scale with a shared
 * timer, a struggle slider shown while the player is caught, and a game-over panel. Each call to
 * RefreshKillNumText resets the timer to 3 seconds and shows everything at full alpha. For the
 * first 0.6 seconds the text grows toward full size. After that it shrinks and fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainCanvas : MonoBehaviour
{
    public int killNum;
    public GameObject killNumTextRoot;
    public Text killNumText;
    public float timer;
    public float imageAlpha;
    public Image[] images;
    public float slashShakingTimer;
    public Slider catchSlider;
    public GameObject catchPanel;
    private Player player;
    public bool gameOver;
    public GameObject buttons, gameOverPanel;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    private void Update()
    {
        images[0].color = new Color(1, 1, 1, imageAlpha);
        images[1].color = new Color(1, 1, 1, imageAlpha);
        killNumText.color = new Color(0, 0, 0, imageAlpha);

        // A timer above 2.4 means less than 0.6 seconds have passed since the last kill. In that
        // window alpha climbs toward 1, but any value under 0.3 is forced to 0. So the images stay
        // visible only when alpha was already set high, as RefreshKillNumText does.
        if (timer < 2.4f)
        {
            killNumTextRoot.transform.localScale = Vector3.Lerp(killNumTextRoot.transform.localScale, Vector3.zero, 0.005f);
            imageAlpha = Mathf.Lerp(imageAlpha, 0, 0.02f);
        }
        else
        {
            killNumTextRoot.transform.localScale = Vector3.Lerp(killNumTextRoot.transform.localScale, Vector3.one, 0.5f);
            imageAlpha = Mathf.Lerp(imageAlpha, 1, 0.03f);
            if (imageAlpha < 0.3f)
            {
                imageAlpha = 0;
            }
        }
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        if (slashShakingTimer > 0)
        {
            images[1].transform.localPosition = new Vector3(Random.Range(-20, 20), Random.Range(-20, 20), 0) * slashShakingTimer;
            slashShakingTimer -= Time.deltaTime;
            killNumText.transform.rotation = Quaternion.Euler(0, 0, 10 * Random.Range(-1f, 1f) * slashShakingTimer);
        }
        else
        {
            images[1].transform.localPosition = Vector3.zero;
            killNumText.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        if (player.catching)
        {
            catchSlider.value = player.catchingTimer;
            catchPanel.SetActive(true);
        }
        else
        {
            catchPanel.SetActive(false);
        }
    }

    public void RefreshKillNumText()
    {
        // A kill while the timer is still running adds to the combo; otherwise the count restarts
        // at 1. For example, kills 2 seconds apart count 1, 2, while kills 4 seconds apart count
        // 1, 1.
        if (timer > 0)
        {
            killNum++;
        }
        else
        {
            killNum = 1;
        }
        killNumText.text = "击杀  " + killNum.ToString();
        timer = 3;
        slashShakingTimer = 0.5f;
        imageAlpha = 1;
    }

    public void GameOver()
    {
        // The gameOver flag makes repeated calls switch the panels only once. Player makes such
        // calls every frame while its catch timer is at zero.
        if (!gameOver)
        {
            gameOver = true;
            Debug.Log("game over");
            buttons.SetActive(false);
            gameOverPanel.SetActive(true);
        }
    }

    public void ResrartButtonClick()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
