/*
 * Enemy trigger that, once an object tagged Player enters it, waits timer seconds, deals MaxDamage
 * to the player's Health and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelfSacrifice : MonoBehaviour
{
    private GameObject Player;

    private Health PlayerHealth;

    private bool playerInTerritory;

    [SerializeField]
    private float timer = 0.15f;

    [SerializeField]
    private int MaxDamage = 500;

    private void Start()
    {
        // A PlayerTransController must exist when this starts; its Health is cached for the blast.
        Player = FindObjectOfType<PlayerTransController>().gameObject;
        PlayerHealth = Player.GetComponent<Health>();
        playerInTerritory = false;
    }

    private void Update()
    {
        if(playerInTerritory)
        {
            // Starts one Kaboom per entry into the trigger; the flag is cleared so the next frame
            // starts none.
            StartCoroutine(Kaboom());
            playerInTerritory = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player") && other.gameObject)
            playerInTerritory = true;
    }

    private IEnumerator Kaboom()
    {
        yield return new WaitForSeconds(timer);
        // With the defaults, 500 damage against Health's starting 3 points drives it below zero,
        // which fires the death sequence once.
        PlayerHealth.ApplyDamage(MaxDamage);
        gameObject.SetActive(false);
        yield return null;
    }
}
