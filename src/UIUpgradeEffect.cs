/*
 * Shows an upgrade-success banner, with a background chosen by effect name and the new fight point
 * drawn as digit sprites, then destroys itself.
 */
using UnityEngine;

public class UIUpgradeEffect : GameCtrlBase
{
	private int fightpoint;
	private string effectName;
	
	public static GameObject ShowUIUpgradeEffect(GameObject parent, string _effectName, int _fightpoint)
	{
		GameObject ui = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_EquipmentSuccess"));
		ui.name = "UIUpgradeEffect";
		ui.transform.localPosition = new Vector3(0, 0, -1000);
		UIUpgradeEffect uiUE = ui.GetComponent<UIUpgradeEffect>();
		uiUE.effectName = _effectName;
		uiUE.fightpoint = _fightpoint;
		uiUE.Init();
		
		return ui;
	}
	
	protected override void Init()
	{
		UpdateUI();
        base.Init ();
	}
	
	private void UpdateUI()
	{
        this["bg"].Set(Resources.Load<Sprite>("Effects/Effect_" + effectName + "Success"));
        this["bg"].target.GetComponent<UI2DSprite>().MakePixelPerfect();
		
		// Each grid child shows one digit in order, e.g. 1234 sets the first four children to
		// cri_1 through cri_4 and hides the rest. Reposition then re-lays out the visible ones.
		int fightpointLength = fightpoint.ToString().Length;
		for (int i=0; i<this["fightpointGrid"].target.transform.childCount; i++)
		{
			if (i < fightpointLength)
			{
				this["fightpointGrid"].target.transform.GetChild(i).GetComponent<UISprite>().spriteName = "cri_" + fightpoint.ToString().Substring(i, 1);
			}
			else
			{
				this["fightpointGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
		this["fightpointGrid"].target.GetComponent<UIGrid>().Reposition();
		
		GameObject.Destroy(gameObject, 1.25f);
	}	

	/// <summary>
	/// If the object is disabled before the 1.25 second timer runs out, it is destroyed at once.
	/// </summary>
	void OnDisable()
	{
		GameObject.Destroy(gameObject);
	}
}
