/*
 * Maps each quest image type to a sprite in one static table shared by all instances: Start
 * registers, GetImageByType looks up (null if absent), Clear empties it.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestImage : MonoBehaviour {
	public QUEST_IMAGE_TYPE type;
	public Sprite image;

	private static Hashtable typeToImage = new Hashtable();

	void Start () {
		typeToImage.Add((int)type, image);
	}
	
	public static Sprite GetImageByType(QUEST_IMAGE_TYPE questType)
	{
		if(typeToImage.ContainsKey((int)questType)) {
			return (Sprite)typeToImage[(int)questType];
		}

		return null;
	}

	public static void Clear() {
		typeToImage.Clear();
	}
}
