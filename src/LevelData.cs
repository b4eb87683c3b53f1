/*
 * A per-level tuning asset that the health components read through
 * GameMaster.Instance.currentLevel.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelData", menuName = "GameMaster/LevelData")]
public class LevelData : ScriptableObject
{
	public float emotionBarsFall;     
	public float emotionBarsUp;       
	public float levelDrainRate;      
}
