/*
 * Each frame, turns the drone's health into screen-damage overlays and sounds. Start finds the
 * object tagged "Drone", keeps its HealthScript and hides every overlay. Update then shows cracks
 * by health fraction, plays the alert and crack sounds, and shows the centre crack at zero health.
 * The blood overlay appears only through ShowBlood and is hidden again only once the drone is
 * gone.
 */
using UnityEngine;
using System.Collections.Generic ;

public class HUDHealth : MonoBehaviour
{



    public GameObject CenterCrackObjects;
    public List<GameObject> crackObjects = new List<GameObject>() ;

    public GameObject m_BloodObj;
    public GameSoundScript healthAlertSound;
    public GameSoundScript crackSounds;

    public float BloodThreshold = 0.2f;
    public float healthAlertThreshold = 50f;


    HealthScript droneHealth ;
    float HealthPercentage ;
    /// <summary>
    /// Cracks shown in the previous frame; a crack sound plays only when this frame's count is
    /// higher.
    /// </summary>
    int numCracks = 0;

    /// <summary>
    /// Set once the alert plays, so it sounds once per drop below the threshold and can sound again
    /// only after health climbs back to it.
    /// </summary>
    bool hasPlayedAlert;

    void Start ()
    {
        GameObject drone = GameObject.FindGameObjectWithTag("Drone");
        droneHealth = drone.GetComponent<HealthScript>() ;
        hasPlayedAlert = false;

        numCracks = 0;
        for (int i = 0; i < crackObjects.Count; i++)
        {
            crackObjects[i].SetActive(false);
        }
        CenterCrackObjects.SetActive(false) ;
        m_BloodObj.SetActive(false);

    }
    
    void Update()
    {

        if (droneHealth)
        {

            HealthPercentage = droneHealth.m_Health / droneHealth.m_HealthMax;

            if (healthAlertSound != null)
            {
                // This threshold is compared with raw m_Health, not with the fraction.
                if (!healthAlertSound.GetComponent<AudioSource>().isPlaying && droneHealth.m_Health < healthAlertThreshold && !hasPlayedAlert)
                {
                    healthAlertSound.PlaySound();
                    hasPlayedAlert = true;
                }
                else if (droneHealth.m_Health >= healthAlertThreshold)
                {
                    hasPlayedAlert = false;
                }
            }


            int activeCracks = 0;
            for (int i = 0; i < crackObjects.Count; i++)
            {

                // Crack i shows when the fraction is below (i+2)/10: crack 0 below 0.2, crack 1
                // below 0.3, so lower health reveals more cracks.
                if (HealthPercentage < (i + 2) / 10f)
                {
                    crackObjects[i].SetActive(true);
                    if (crackSounds != null)
                    {
                        if (++activeCracks > numCracks && !crackSounds.GetComponent<AudioSource>().isPlaying)
                        {
                            crackSounds.PlaySound();
                        }
                    }
                }
                else
                    crackObjects[i].SetActive(false);
            }
            numCracks = activeCracks;

            if (HealthPercentage <= 0)
            {
                CenterCrackObjects.SetActive(true);
            }
            else
                CenterCrackObjects.SetActive(false);
         
        }
        else
        {
            for (int i = 0; i < crackObjects.Count; i++)
            {
                crackObjects[i].SetActive(false);
            }
            CenterCrackObjects.SetActive(false);
            m_BloodObj.SetActive(false);

        }
    }

    void ShowBlood()
    {
        m_BloodObj.SetActive(true);

    }

}
