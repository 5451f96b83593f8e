/*
 * Declares five parameterless callback delegates, one taking a point number, and a TGA-or-JPG
 * image format choice.
 */
using UnityEngine;

public delegate void FadeHandler();

public delegate void PauseInPointHandler(int pointNr);

public delegate void PlayLoopEndHandler();

public delegate void RewindLoopEndHandler();

public delegate void LogoButtonHandler();

public delegate void LogoButtonHandler2();

public enum IMGFormat
{
    Tga,
    Jpg,
}
