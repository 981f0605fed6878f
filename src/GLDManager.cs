using UnityEngine;

// Game level data: the line's speed and what each new segment carries, by level.
public class GLDManager : MonoBehaviour
{
	const float TUTORIAL_SPEED = 2f;
	const float START_SPEED = 3f;
	const float SPEED_PER_LEVEL = 0.5f;

	// What a segment may carry at each level, one picked at random: "PickUps", an obstacle prefab under
	// Resources/Obstacles, or nothing. The last row serves every level after it.
	static readonly string[][] LEVEL_COLLIDABLES =
	{
		new string[] {null, "PickUps", "Spinner"},
		new string[] {"PickUps", "Spinner", "SideMover"},
		new string[] {"PickUps", "SideMover", "CurveMover", "RandomBlocks"}
	};

	public bool IsTutorial { get; set; }
	public int CurrentLevel { get; set; }

	public void Reset()
	{
		CurrentLevel = 0;
		IsTutorial = false;
	}

	public float GetCurrentSpeed()
	{
		if(IsTutorial)
		{
			return TUTORIAL_SPEED;
		}
		return START_SPEED + CurrentLevel * SPEED_PER_LEVEL;
	}

	public string GetCollidable()
	{
		string[] collidables = LEVEL_COLLIDABLES[System.Math.Min(CurrentLevel, LEVEL_COLLIDABLES.Length - 1)];
		return collidables[Random.Range(0, collidables.Length)];
	}
}
