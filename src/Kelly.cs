/*
 * Kelly is a player controller with two static builders and four effect spawners. Each builder
 * adds a Kelly prefab under an NGUI parent as a menu preview. It sets the shared static
 * isShowByUI, strips the Rigidbody, loads the bullet prefabs for the chosen weapon and starts one
 * skill loop. Each SkillEvent method loads one effect prefab, places it beside the character and,
 * in a preview, moves it under the UI effect root. It then schedules the effect's removal after a
 * fixed lifetime.
 */
using System;
using UnityEngine;

public class Kelly : PlayerController
{

	/// <summary>
	/// weaponId is zero-based, while the resource suffix and ChangeWeapon are one-based: weaponId 0
	/// loads KellyNormalBullet1 and calls ChangeWeapon(1); a missing resource leaves the field null
	/// through the as cast.
	/// </summary>
	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Kelly/Kelly"));
		// isShowByUI is static, so setting it affects every controller and makes later SkillEvent
		// calls reparent their effects; nothing here sets it back.
		PlayerControllerBase.isShowByUI = true;
		Kelly script = result.GetComponent<Kelly>();
		script.name = "Kelly";
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		// Without a Rigidbody the preview is not moved by physics inside the menu; Unity performs
		// the Destroy at the end of the frame.
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Kelly/bullets/KellyNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Kelly/bullets/KellyFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop1();
		return result;
	}
	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Kelly/Kelly"));
		PlayerControllerBase.isShowByUI = true;
		Kelly script = result.GetComponent<Kelly>();
		script.name = "Kelly";
		// The second preview is shifted 1.75 local units along x from where AddChild placed it;
		// the first keeps that spot.
		script.transform.localPosition = new Vector3(1.75f, 0, 0);
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Kelly/bullets/KellyNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Kelly/bullets/KellyFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop2();
		return result;
	}

	public void SkillEvent1()
	{
		GameObject res = Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect1");
		// Effects 1 and 2 mirror each other with offsets of -0.02 and +0.02 on x and copy the
		// character's rotation.
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(-0.02f, 0, 0), this.transform.rotation);
		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}

		// The effect is removed after 3.5 seconds whatever state the skill is in.
		GameObject.Destroy(go, 3.5f);
	}

	public void SkillEvent2()
	{
		GameObject res = Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect2");
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0.02f, 0, 0), this.transform.rotation);
		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}

		GameObject.Destroy(go, 3.5f);
	}

	public void SkillEvent3()
	{
		GameObject res = Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect3");
		// Effects 3 and 4 ignore the character's rotation; this one starts 1.2 units above the
		// pivot and lives 1.5 seconds.
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0, 1.2f, 0), Quaternion.identity);
		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}

		GameObject.Destroy(go, 1.5f);
	}

	public void SkillEvent4()
	{
		GameObject res = Resources.Load<GameObject>("Prefabs/Kelly/skills/KellySkillEffect4");
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0, 0, 0), Quaternion.identity);
		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}

		GameObject.Destroy(go, 1.5f);
	}

  
}
