/*
 * Creates the team-setup panel from its prefab, fills it with a random team name and a highlighted
 * head, and on confirm stores both in the shared player info, saves it, opens the common and
 * main-menu panels under the UI root and closes itself. OpenLoginPanel runs Init, which selects
 * head "1", so curIndex already holds a number when ConfirmToNetwork parses it.
 */
using UnityEngine;
using System.Collections;

public class LoginManager : GameCtrlBase
{
	/// <summary>
	/// Empty until the first SelectHead; while it is empty there is no earlier frame to restore.
	/// </summary>
	private string curIndex = string.Empty;
	private string curName = string.Empty;

	public static GameObject OpenLoginPanel(GameObject parent)
	{
		GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/LoginPanel"));
		go.name = "LoginPanel";
		LoginManager uiManager = go.GetComponent<LoginManager>();
		uiManager.Init();
		return go;
	}

	protected override void Init()
	{
		RandomTeamName();
		SelectHead("1");
		base.Init();
	}
	
	public void SelectHead(string index)
	{
		GameAudioManager.PlayBGM("ui_click");
		if (!curIndex.Equals(index))
		{
			if (!curIndex.Equals(string.Empty))
			{
				// Gives the previously selected frame back its other sprite at 257x268 and the
				// centre position; the new frame is then shrunk to 215x225 and raised 5 units.
				this["head" + curIndex + "frame"].Set("六边形蓝光框");
				this["head" + curIndex + "frame"].target.GetComponent<UISprite>().width = 257;
				this["head" + curIndex + "frame"].target.GetComponent<UISprite>().height = 268;
				this["head" + curIndex + "frame"].target.transform.localPosition = new Vector3(0, 0, 0);
			}
			curIndex = index;
			this["head" + curIndex + "frame"].Set("六边形白框");
			this["head" + curIndex + "frame"].target.GetComponent<UISprite>().width = 215;
			this["head" + curIndex + "frame"].target.GetComponent<UISprite>().height = 225;
			this["head" + curIndex + "frame"].target.transform.localPosition = new Vector3(0, 5, 0);
		}
	}

	public void RandomTeamName()
	{
		GameAudioManager.PlayBGM("ui_click");
		// Integer Random.Range excludes its upper bound, so both ids fall in 1 to 919; the loop
		// redraws the second until the two differ.
		int nameId1 = UnityEngine.Random.Range(1, 920);
		int nameId2 = UnityEngine.Random.Range(1, 920);
		while (nameId1 == nameId2)
		{
			nameId2 = UnityEngine.Random.Range(1, 920);
		}
		StNameBase stname1 = LocalDataService.GetStNameBaseById(nameId1);
		StNameBase stname2 = LocalDataService.GetStNameBaseById(nameId2);
		// One row's first name is joined to the other row's last name with a middle dot.
		curName = stname1.firstname + "·" + stname2.lastname;
		this["name"].Set(curName);
	}

	public void Confirm()
	{
		StartCoroutine(ConfirmToNetwork());
	}

	public IEnumerator ConfirmToNetwork()
	{
		// When the label still holds the same text that the message box shows, nothing is saved
		// and the panel stays open.
		if (this["name"].target.GetComponent<UILabel>().text.Equals("请输入战队名"))
		{
			GameAudioManager.PlayBGM("ui_error");
			MessageBoxCtrl.ShowUp("请输入战队名", null);
			yield break;
		}
		GameAudioManager.PlayBGM("ui_click");
		UIManager.playerInfo.head = int.Parse(curIndex);
		UIManager.playerInfo.teamname = curName;
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		UIManager.currentCommonPanel = CommonUIManager.OpenCommonPanel(UIManager.uiRoot).GetComponent<CommonUIManager>();
		UIManager.currentPanel = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
		Close();
		yield return new WaitForEndOfFrame();
	}
}
