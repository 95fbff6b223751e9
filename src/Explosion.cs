/*
 * Marks the level as destroyed on the Game Controller's LevelChecker at start and may play its
 * sound. After two seconds it shows the level-failed panel, and it destroys itself four seconds
 * later.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {

    private float decayTick = 4.0f;
    private bool decay = false;
    private LevelChecker myChecker;

    void Start() {
        myChecker = GameObject.Find("Game Controller").GetComponent<LevelChecker>();
        myChecker.isDestroyed = true;
        StartCoroutine(WaitForExplosion());

        // The setting defaults to 1, so sound plays unless it was stored as 0.
        if (System.Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects",1))) {
            audio.Play();
        }
    }

    void Update() {
        if (decay) {
            decayTick -= Time.deltaTime;
            if (decayTick <= 0) {
                Destroy(gameObject);
            }
        }
    }

    IEnumerator WaitForExplosion() {
        yield return new WaitForSeconds(2.0f);

        decay = true;
        myChecker.p_LevelFailed.SetActive (true);
    }
}
