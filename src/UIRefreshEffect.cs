/*
 * Spawns a refresh sweep effect whose start and end positions depend on the alignment, then pads
 * its height.
 */
using UnityEngine;

public class UIRefreshEffect : GameCtrlBase
{
	public enum Alignment {
		Left,
		Middle,
		Right
	}

	private Vector3 pos;
	private Alignment alignment;
	private int height;

	public static GameObject ShowUIRefreshEffect(GameObject parent, Vector3 _pos, Alignment _alignment, int _height)
	{
		GameObject ui = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_UIRefresh"));
		ui.name = "UIRefreshEffect";
		UIRefreshEffect uiRE = ui.GetComponent<UIRefreshEffect>();
		uiRE.pos = _pos;
		uiRE.alignment = _alignment;
		uiRE.height = _height;
		uiRE.Init();

		return ui;
	}

	protected override void Init()
	{
		// Every case moves by the same -2 × pos; only the start shifts. With pos (100,0,0), Left
		// goes 0 to -200, Middle goes 100 to -100, and Right goes 200 to 0.
		switch (alignment)
		{
			case Alignment.Left:
				this["pos"].Set(Vector3.zero);
				this["from"].Set(Vector3.zero);
				this["to"].Set(-pos*2);
				break;
			case Alignment.Middle:
				this["pos"].Set(pos);
				this["from"].Set(pos);
				this["to"].Set(-pos);
				break;
			case Alignment.Right:
				this["pos"].Set(pos*2);
				this["from"].Set(pos*2);
				this["to"].Set(Vector3.zero);
				break;
		}

		// Adds 20 to the requested height, e.g. 40 becomes 60.
		this["height"].Set((height + 20));

		base.Init ();
	}
}
