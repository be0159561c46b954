/*
 * Nana gives the same pair of preview builders and adds two skill spawners. The first spawner
 * places one effect that faces the character's direction. The second drops a volley of 40 randomly
 * tilted arrows from a fixed height. The volley centres on the skill preview camera's target in
 * the menu and on the main camera in play. Every spawned object is destroyed after 3 seconds.
 */
using System;
using UnityEngine;

public class Nana : PlayerController
{
	/// <summary>
	/// weaponId maps to suffix and weapon number weaponId+1, so 0 loads NanaNormalBullet1.
	/// </summary>
	public static GameObject ShowSkill1OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Nana/Nana"));
		PlayerControllerBase.isShowByUI = true;
		Nana script = result.GetComponent<Nana>();
		script.name = "Nana";
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Nana/bullets/NanaNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Nana/bullets/NanaFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop1();
		return result;
	}

	public static GameObject ShowSkill2OnUI(GameObject parent, int weaponId)
	{
		GameObject result = NGUITools.AddChild(parent, Resources.Load<GameObject>("Prefabs/Nana/Nana"));
		PlayerControllerBase.isShowByUI = true;
		Nana script = result.GetComponent<Nana>();
		script.name = "Nana";
		script.transform.localEulerAngles = new Vector3(0, 90, 0);
		UnityEngine.Object.Destroy(script.GetComponent<Rigidbody>());
		script.normalBulletPrefab = Resources.Load("Prefabs/Nana/bullets/NanaNormalBullet" + (weaponId + 1)) as GameObject;
		script.finalBulletPrefab = Resources.Load("Prefabs/Nana/bullets/NanaFinalBullet" + (weaponId + 1)) as GameObject;
		script.ChangeWeapon(weaponId + 1);
		script.ShowSkillLoop2();
		return result;
	}

	public void SkillEvent1()
	{
		float rotationY = 0;
		var direction = getDir();
		// Only a left-facing character turns the effect 180 degrees about y; every other direction
		// keeps 0.
		if (direction == PlayerDirection.left)
		{
			rotationY = 180;
		}
		else
		{
			rotationY = 0;
		}
		GameObject res = Resources.Load<GameObject>("Prefabs/Nana/skills/NanaSkillEffect1");
		GameObject go = GameObject.Instantiate(res, this.transform.position + new Vector3(0, 0, 0), Quaternion.Euler(0, rotationY, 0));
		if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
		{
			go.transform.parent = UIManager.effectRoot.transform;
		}
		GameObject.Destroy(go, 3f);
	}

	public void SkillEvent2()
	{

		int count = 40;
		for (int i = 0; i < count; i++)
		{
			// The integer overload of Range excludes its maximum, so the tilt is a whole number
			// from -170 to -141 degrees.
			float z = UnityEngine.Random.Range(-170, -140);
			GameObject res = Resources.Load<GameObject>("Prefabs/Nana/skills/arrow");
			GameObject go;
			if (PlayerControllerBase.isShowByUI && UIManager.effectRoot != null)
			{
				// In a preview each arrow starts at height 7.5 and z 0, with x offset by a whole
				// number from -5 to 4 around the skillcamera2 target.
				go = GameObject.Instantiate(res, new Vector3(UIManager.currentPanel.GetComponent<CharacterUIManager>()["skillcamera2"].target.transform.position.x + UnityEngine.Random.Range(-5, 5), 7.5f,0), Quaternion.Euler(0, 0, z));
				go.transform.parent = UIManager.effectRoot.transform;
			}
			else
			{

				// In play, x spreads around the main camera and z matches the current player, so
				// the arrows fall in the player's plane.
				go = GameObject.Instantiate(res, new Vector3(Camera.main.transform.position.x + UnityEngine.Random.Range(-5, 5), 7.5f, PlayerControllerBase.curPlayer.transform.position.z), Quaternion.Euler(0, 0, z));
			}

			GameObject.Destroy(go, 3f);
		}
	}
}
