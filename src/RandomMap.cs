/*
 * Lays out a ten-level map page. RandomMapChildPos moves the middle levels to random heights,
 * places each level's info box above or below it, then stretches and rotates the connecting lines
 * and writes the labels. SetScript binds each level's unlock, normal, selected and stars nodes
 * into this page's MapCtrl under keys 1 to 10. Both depend on GetComponentsInChildren returning
 * levels and their nodes in hierarchy order.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomMap : MonoBehaviour
{
    /// <summary>
    /// Used as the prefix of every level name. For example, level 3 gives "3-1" to "3-10".
    /// </summary>
    public int level;
	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Expects exactly ten GameCtrlBase children in hierarchy order (the page's own MapCtrl left
	/// out, as SetScript skips it), each holding one "line", "levelname", "levelid" and "mapinfo";
	/// fewer makes the fixed loops below throw.
	/// </summary>
	public void RandomMapChildPos()
	{
		List<GameCtrlBase> levelList=new List<GameCtrlBase>();
		List<Transform> lineList=new List<Transform>();
		List<Transform> levelNameList=new List<Transform>();
		List<Transform> levelIdList=new List<Transform>();
		List<Transform> mapInfoList=new List<Transform>();
		// The page's own object is removed because GetComponentsInChildren includes the component
		// on the page itself.
		GameCtrlBase[] children=System.Array.FindAll(GetComponentsInChildren<GameCtrlBase>(),c=>c.gameObject!=gameObject);
		for (int i=0; i<children.Length; i++) {
			// Level1 and Level10 keep their authored positions. With them first and last,
			// levelList[i] is children[i+1].
			if(!children[i].name.Equals("Level1") && !children[i].name.Equals("Level10"))
			{
				levelList.Add(children[i]);
			}
			// Each level is searched through all its descendants. Since each has one of each named
			// node, every list ends up in level order.
			Transform[] grandson=children[i].GetComponentsInChildren<Transform>();
			for(int j=0;j<grandson.Length;j++)
			{
				if(grandson[j].name.Equals("line"))
				{
					lineList.Add(grandson[j]);
				}
				if(grandson[j].name.Equals("levelname"))
				{
					levelNameList.Add(grandson[j]);
				}
				if(grandson[j].name.Equals("levelid"))
				{
					levelIdList.Add(grandson[j]);
				}
				if(grandson[j].name.Equals("mapinfo"))
				{
					mapInfoList.Add(grandson[j]);
				}
			}
		}
		for (int i=0; i<levelList.Count; i++) {
			// Keeps x, picks a y between -535 and 0, and sets z to 0.
			levelList[i].transform.localPosition=new Vector3(levelList[i].transform.localPosition.x,Random.Range(0f,-535f),0f);
			// -267.5 is the middle of that range. For example, y = -100 puts the info box 85 below
			// the level, while y = -400 puts it 115 above.
			if(levelList[i].transform.localPosition.y >= -267.5f)
			{
				// The index is offset by one because mapInfoList[0] belongs to Level1, which is
				// not moved.
				mapInfoList[i+1].transform.localPosition=new Vector3(0f,-85f,0f);
			}
			else
			{
				mapInfoList[i+1].transform.localPosition=new Vector3(0f,115f,0f);
			}
		}
		// Nine lines connect ten levels. Line i starts at children[i] and ends at children[i+1].
		for (int i=0; i<9; i++) {
			float angle;
			if(children[i+1].transform.localPosition.y >= children[i].transform.localPosition.y)
			{
				// acos(dx/distance) gives the angle from the x axis, and the sign comes from
				// whether the next level is higher. For example, dx 100 and dy -100 give a
				// distance of about 141.4 and an angle of -45.
				angle=Mathf.Acos((children[i+1].transform.localPosition.x-children[i].transform.localPosition.x)/Vector3.Distance(children[i].transform.localPosition,children[i+1].transform.localPosition))*Mathf.Rad2Deg;
			}
			else
			{
				angle=-Mathf.Acos((children[i+1].transform.localPosition.x-children[i].transform.localPosition.x)/Vector3.Distance(children[i].transform.localPosition,children[i+1].transform.localPosition))*Mathf.Rad2Deg;
			}
			// The width is the distance truncated to an int, so 141.4 becomes 141.
			lineList[i].GetComponent<UISprite>().width=(int)Vector3.Distance(children[i].transform.localPosition,children[i+1].transform.localPosition);
			lineList[i].transform.localEulerAngles=new Vector3(0f,0f,angle);
		}
		for (int i=0; i<10; i++) {
			// For example, level 2 and i = 4 give the name "2-5" and the id "5".
			levelNameList[i].GetComponent<UILabel>().text=level+"-"+(i+1);
			levelIdList[i].GetComponent<UILabel>().text=(i+1)+"";
		}
	}

	public void SetScript()
	{
		List<GameCtrlBase> levelList=new List<GameCtrlBase>();
		List<Transform> unLockList=new List<Transform>();
		List<Transform> normalList=new List<Transform>();
		List<Transform> seletedList=new List<Transform>();
		List<Transform> starsList=new List<Transform>();
		GameCtrlBase[] children=GetComponentsInChildren<GameCtrlBase>();
		for (int i=0; i<children.Length; i++) {
			// Skips by name, so the page itself and any child named the same as the page are both
			// left out.
			if(children[i].name.Equals(transform.name))
			{
				continue;
			}
			levelList.Add(children[i]);
			Transform[] grandson=children[i].GetComponentsInChildren<Transform>();
			for (int j=0; j<grandson.Length; j++) {
				if(grandson[j].name.Equals("unlock"))
				{
					unLockList.Add(grandson[j]);
				}
				if(grandson[j].name.Equals("normal"))
				{
					normalList.Add(grandson[j]);
				}
				if(grandson[j].name.Equals("selected"))
				{
					seletedList.Add(grandson[j]);
				}
				if(grandson[j].name.Equals("stars"))
				{
					starsList.Add(grandson[j]);
				}
			}
		}
		// Exactly ten entries are read from each list, so every level needs one node of each name,
		// found in the same order as the levels.
		for (int i=0; i<10; i++) {
			GetComponent<MapCtrl>()["unlock"+(i+1)].target=unLockList[i].GetComponent<UISprite>();
			GetComponent<MapCtrl>()["normal"+(i+1)].target=normalList[i].GetComponent<UISprite>();
			GetComponent<MapCtrl>()["selected"+(i+1)].target=seletedList[i].GetComponent<Transform>();
			GetComponent<MapCtrl>()["stars"+(i+1)].target=starsList[i].GetComponent<Transform>();
		}
	}

}
