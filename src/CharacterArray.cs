/*
 * Serializable data for one selectable character: sprites and a texture for menus and the ball, a
 * name, and arrays of wrappers that each hold one speech string or audio clip, editable as lists
 * in Unity's inspector.
 */
using UnityEngine;

[System.Serializable]
public class CharacterArray{
	// images shown in the player select
	public Sprite smallImage;
	public Sprite bigImage;
	public Texture ballTexture;
	public Sprite ballTexture2D;

	// character name

	public string name;

	/// <summary>
	/// Each line or clip sits in its own small class, not in a bare array of strings or clips.
	/// </summary>
	public speachVS[] SpeachVS;
	public speachTaunt[] SpeachTaunt;
	public speachHappy[] SpeachHappy;
	public audioFxHappy[] audioFXHappy;
	public audioFxTaunt[] audioFXTaunt;
	public audioFxThrow[] audioFXThrow;


}

[System.Serializable]
public class speachTaunt{
	public string speach;

}

[System.Serializable]
public class speachHappy{
	public string speach;
	
}

[System.Serializable]
public class speachVS{
	public string speach;
	
}

[System.Serializable]
public class audioFxHappy{
	public AudioClip happy;
	
}

[System.Serializable]
public class audioFxTaunt{
	public AudioClip taunt;
	
}

[System.Serializable]
public class audioFxThrow{
	public AudioClip throwz;
}
