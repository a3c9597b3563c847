/*
 * Asset storing the chosen resolution dropdown index and the global audio volume.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GamePreferences", menuName = "GameSettings/GamePreferences", order = 0)]
public class SettingsGame : ScriptableObject
{
    public int valueResolutions;
    public float volumeMusic = 1;
}
