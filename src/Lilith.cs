using System;
using UnityEngine;

/// <summary>
/// Lilith previews and skill events; skill 1 locks horizontal movement and skill 3 releases it.
/// </summary>
public class Lilith : PlayerController
{
	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Lilith/Lilith"));
		PlayerControllerBase.isShowByUI = true;
		Lilith script = result.GetComponent<Lilith>();
		script.name = "Lilith";
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Lilith/bullets/LilithNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Lilith/bullets/LilithFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop1();
		return result;
	}

	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Lilith/Lilith"));
		PlayerControllerBase.isShowByUI = true;
		Lilith script = result.GetComponent<Lilith>();
		script.name = "Lilith";
		script.transform.localPosition = new Vector3(1.75f, 0, 0);
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Lilith/bullets/LilithNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Lilith/bullets/LilithFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop2();
		return result;
	}

	public void SkillEvent1()
	{
		// Camera shake only runs in game, never in a menu preview.
		if (UIManager.IsGame) CameraFollowNew.Instance.Shake();
		// Freezes X and Z and leaves Y free, so the character can only move vertically during the
		// skill; a menu preview has no Rigidbody and no lock.
		if (MRigidbody != null) MRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		GameObject res = Resources.Load<GameObject>("Prefabs/Lilith/skills/LilithSkillEffect1");
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0, -0.1f, 0), Quaternion.identity);
		// The effect position is taken before this 0.3 lift, so the effect ends up 0.4 below the
		// character; a preview, with no gravity to bring it down, is not lifted each loop.
		if (MRigidbody != null) transform.position = transform.position + new Vector3(0, 0.3f, 0);
		// Only menu previews (isShowByUI) reparent the effect under the UI effect layer.
		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}

		GameObject.Destroy(go, 2.4f);
	}

	public void SkillEvent2()
	{
		GameObject res = Resources.Load<GameObject>("Prefabs/Lilith/skills/LilithSkillEffect2");
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0, 0, 0), Quaternion.identity);

		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}

		GameObject.Destroy(go, 2f);
	}

	public void SkillEvent3()
	{
		GameObject res = Resources.Load<GameObject>("Prefabs/Lilith/skills/LilithSkillEffect3");
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0, 0, 0), Quaternion.identity);
		// Parented to the character so the effect follows it for its 1 second life.
		go.transform.parent = transform;
		GameObject.Destroy(go, 1f);
		// Releases the X lock from SkillEvent1 while keeping rotation and Z frozen.
		if (MRigidbody != null) MRigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
	}
}
