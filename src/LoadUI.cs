/*
 * Picks the alternate background sprite for screens wider than 1024 and narrower than 2048 pixels,
 * then sets the main camera's clear colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadUI : MonoBehaviour
{
    public Image bgImageView;

    public Sprite iphoneSprite;

    public Color backgroundColor = Color.black;

    private void Awake()
    {
        if (Screen.width > 1024 && Screen.width < 2048)
        {
            bgImageView.sprite = iphoneSprite;
        }
    }

    private void Start()
    {
        Camera.main.backgroundColor = backgroundColor;
    }
}
