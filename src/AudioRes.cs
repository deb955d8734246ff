using System;
using UnityEngine;

// A sound AudioManager plays by name.
[Serializable]
public class AudioRes
{
    public AudioName name;
    public AudioClip clip;
}
