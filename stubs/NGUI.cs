// Stand-in for NGUI, the user-interface asset, which can't be had here: the members that the game calls.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = "";
}

public class UISprite : MonoBehaviour {
	public string spriteName = "";
}

public class UIButton : MonoBehaviour {
	public string normalSprite = "";
}

public class UITexture : MonoBehaviour {
	public Texture2D mainTexture;
}
