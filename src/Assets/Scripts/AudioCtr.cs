/*
 * Exposes one audio source and the sound-effect clips through a static instance that Awake sets,
 * so other scripts can play them.
 */
using UnityEngine;

public class AudioCtr : MonoBehaviour
{
    public static AudioCtr instance;

    public AudioSource audioSource;

    public AudioClip xongNhiemVu, pDown, stopClick, quaiAn, quaiChet, youLose, denDich, bombBe, dayLo, bayVaoLo, coinBay, shoot, hoaDLau, eatC, combo, bombStar, luckkyStar, bombTo;

    void Awake()
    {
        instance = this;
    }
}
