/*
 * Tracks health for a player or a friend, chosen by tag. Player uses health over the static HPMax
 * with a TextMeshPro label, and Friend uses healthF over the static healthFMax with a legacy Text
 * label. Damage methods subtract points, and Update redraws bar and label each frame and detects
 * zero. A player at zero runs ReloadScene, and a friend runs Death, which hides it two seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class SimplePlayerHealth : HealthManager {
	    public Transform canvas;
	    public GameObject hurtPrefab;
        public SimpleHealthBar hpBar;
		public GameObject hpText;
        public AudioClip deathSound;
        public AudioClip damageSound;
        public GameObject damageEffect;
        public AudioClip damageSound2;
        public GameObject damageEffect2;
        public float decayFactor = 0.8f;
        Animator anim;
        HurtHUD hurtUI;
        /// <summary>
        /// Static, so every instance shares one maximum; Start resets it to 50 and HPMaxPlus raises
        /// it.
        /// </summary>
        static float HPMax;
        static public float healthFMax = 100f;
        /// <summary>
        /// Runs before Start sets HPMax, so Start assigns health again.
        /// </summary>
        float health = HPMax;
        float healthF = healthFMax;
        bool healthFull;
        GameObject gameManager;
		GameManager4 manager;
	   /// <summary>
	   /// GameObject.Find returns null when no object is named GameManager, and the next line then
	   /// throws; the HurtHUD is added at runtime.
	   /// </summary>
	   void Start() {
            HPMax = 50f;
            health = 50f;
		    anim = GetComponent<Animator>();
            gameManager = GameObject.Find("GameManager");
            manager = gameManager.GetComponent<GameManager4>();
            AudioListener.pause = false;
            hurtUI = gameObject.AddComponent<HurtHUD>();
		hurtUI.Setup(canvas, hurtPrefab, decayFactor, transform);
	   }

    /// <summary>
    /// Plays the hit sound and an effect 1 unit up that is destroyed after 0.6 s; location,
    /// direction, bodyPart and origin go unused.
    /// </summary>
    public override void TakeDamage(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin) {
            AudioSource.PlayClipAtPoint(damageSound, transform.position, 2.0f);
            Destroy(Instantiate(damageEffect, transform.position + new Vector3(0, 1f, 0), transform.rotation), 0.6f);
            if (gameObject.tag == "Player")
            {
                float damageReduce = damage;
                // Non-positive damage still costs the player 0.1, so damage -5 subtracts 0.1.
                if (damageReduce <= 0)
                {
                    damageReduce = 0.1f;
                }
                Debug.Log(damage);
                health -= damageReduce;
                hpBar.UpdateBar(health, HPMax);
            }
            else if (gameObject.tag == "Friend")
            {
                // Friends take the raw amount, so negative damage raises healthF with no cap.
                healthF -= damage;
                hpBar.UpdateBar(healthF, healthFMax);
                hpText.GetComponent<Text>().text = ((int)healthF).ToString() + "/" + healthFMax.ToString();
            }
    }
	    /// <summary>
	    /// Works like TakeDamage, but with the second effect, no sound, and an immediate refresh of
	    /// the player label.
	    /// </summary>
	    public override void TakeDamage2(Vector3 location, Vector3 direction, float damage, Collider bodyPart, GameObject origin) {
            Destroy(Instantiate(damageEffect2, transform.position + new Vector3(0, 1f, 0), transform.rotation), 0.6f);
            if (gameObject.tag == "Player")
            {
                float damageReduce = damage;
                if (damageReduce <= 0)
                {
                    damageReduce = 0.1f;
                }
                health -= damageReduce;
                hpBar.UpdateBar(health, HPMax);
                hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
            }
            else if (gameObject.tag == "Friend")
            {
                healthF -= damage;
                hpBar.UpdateBar(healthF, healthFMax);
                hpText.GetComponent<Text>().text = ((int)healthF).ToString() + "/" + healthFMax.ToString();
            }
    }
    public void BombDamage()
    {
        if (gameObject.tag == "Friend")
        {
            // Update then sees 0 and starts Death.
            healthF = 0f;
            return;
        }
        // Zeroing health lets Update start ReloadScene on the next frame.
        AudioSource.PlayClipAtPoint(deathSound, transform.position, 3.0f);
        health = 0f;
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
    }
    float oxy;
    bool deathOnce = false;
    bool healthOnce = false;
		bool oneKill = false;
		bool rain = false;
		float defenseP = 0f;
	bool gameOverOK;
	bool inReward;
    // Update is called once per frame
    void Update () {
        // Above zero it redraws bar and label; at zero or below, deathOnce and the inherited dead
        // flag let death handling start only once.
        if (gameObject.tag == "Player")
        {
            if (health > 0f)
            {
                hpBar.UpdateBar(health, HPMax);
                hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
            }
            else if (!dead && !deathOnce)
            {
                deathOnce = true;
                if (gameObject.tag == "Player")
                { 
                StartCoroutine("ReloadScene");
                }
            }
        }
        else if (gameObject.tag == "Friend")
        {
            if (healthF > 0f)
            {
                hpBar.UpdateBar(healthF, healthFMax);
                hpText.GetComponent<Text>().text = ((int)healthF).ToString() + "/" + healthFMax.ToString();
            }
            else if (!dead && !deathOnce)
            {
                deathOnce = true;
                Death();
            }
        }

    }
	
	void FixedUpdate () {
	}


    IEnumerator ReloadScene()
    {
        // Waits half a second, then triggers the death animation and GCountPlus; the final
        // one-second wait has nothing after it.
        yield return new WaitForSeconds(0.5f);
        anim.SetTrigger("Death");
            manager.GCountPlus();
        yield return new WaitForSeconds(1f);
    }

    IEnumerator Regain()
    {
			// Adds 0.0025 times deltaTime every 0.05 s, so 0.00005 per step at 0.02 s, then snaps
			// to HPMax on reaching it.
			yield return new WaitForSeconds(1f);
        while (true)
        {
            healthFull = true;
            health += 0.0025f * Time.deltaTime;
            hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
            hpBar.UpdateBar(health, HPMax);
            if (health >= HPMax)
            {
                healthFull = false;
                health = HPMax;
                hpBar.UpdateBar(health, HPMax);
                break;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void HPMaxPlus(int plus)
    {
        // Raises both shared maxima and refills the player, so HPMax 50 plus 10 gives 60/60.
        HPMax += plus;
        healthFMax += plus;
        health = HPMax;
        hpBar.UpdateBar(health, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
    }

    public void FriendHPPlus()
    {

        healthFMax += 1;

    }

    public void HealthZero()
    {
        health = 0f;
    }

    void Death() {
            // RealDeath runs two seconds later and retags the object Finish, so the tag checks no
            // longer match it, before deactivating it.
            anim.SetTrigger("Death");
	    Invoke("RealDeath", 2f);
    }

    void RealDeath() {
		gameObject.tag = "Finish";
            gameObject.SetActive(false);
    }

    public void HPMaxSet(float hp)
    {
        HPMax = hp;
        health = HPMax;
    }

    public float PHealth()
    {
        return health;
    }

    public float THealth()
    {
        return healthF;
    }

    public void SetHealthF(float he)
    {
        healthF = he;
    }

    public void SetPHealth(float hel)
    {
        health = hel;
        hpBar.UpdateBar(health, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
    }

    public float HPMaxTo()
    {
        return HPMax;
    }

    public void HPPlus(float he)
    {
        // Clamps at HPMax, so 48 plus 5 at HPMax 50 gives 50; the label waits for Update.
        health += he;
        if (health >= HPMax)
        {
            health = HPMax;
            hpBar.UpdateBar(health, HPMax);
        }
        hpBar.UpdateBar(health, HPMax);
    }

    public void Bed()
    {
        health = HPMax;
        hpBar.UpdateBar(health, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
    }

    public void HPMinus()
    {
        // Drains 0.05 per call with no floor; a player at zero is handled by Update.
        health -= 0.05f;
        hpBar.UpdateBar(health, HPMax);
        hpText.GetComponent<TextMeshProUGUI>().text = ((int)health).ToString() + "/" + HPMax.ToString();
    }
}
