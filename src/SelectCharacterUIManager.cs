/*
 * Pop-up for choosing the role in one support slot. curRoleIndex 1, 2 or 3 stands for
 * character2id, character3id or character4id. UpdateUI lists the roles other than the main one
 * (character1id) as up to three rows, and wires each row's button: unlocked rows call
 * SelectSupportCharacter with their row number, locked rows call UnlockCharacter.
 * SelectSupportCharacter assigns the role, moves the slot's previous occupant into any other slot
 * that held the chosen role, saves, calls the caller's callback and closes. At guide step 21, Init
 * chains two guide panels that pick row 2 and then start the game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectCharacterUIManager : GameCtrlBase
{
    StRole stRole;
    /// <summary>
    /// Scratch field holding the DyRole of the row currently being built.
    /// </summary>
    DyRole dyRole;
    Action onSelectCharacter;

    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };
    /// <summary>
    /// Maps a row (0-based) to a role id. For example, with main role 2 it holds [1,3,4].
    /// </summary>
    List<int> roleIndexs = new List<int>();
    int curRoleIndex;
    /// <summary>
    /// The chosen slot's previous role id, which is swapped into any slot that already held the new
    /// role.
    /// </summary>
    int oldRoleIndex;
    public static GameObject OpenSelectCharacterPanel(GameObject parent, int _curRoleIndex, Action _onSelectCharacter)
    {
        GameObject ui = NGUITools.AddChild(parent,
          Resources.Load<GameObject>("UIPrefabs/Map/SelectCharcterPanel"));
        ui.name = "SelectCharacterPanel";
        SelectCharacterUIManager sCUP = ui.GetComponent<SelectCharacterUIManager>();
        sCUP.curRoleIndex = _curRoleIndex;
        sCUP.onSelectCharacter = _onSelectCharacter;
        sCUP.Init();
        return ui;
    }

    protected override void Init()
    {
        UpdateUI();
        if (UIManager.playerInfo.guidestep == 21)
        {
            // When the first guide panel closes, row 2 is selected, which saves, calls
            // onSelectCharacter and closes this panel before the second guide opens.
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                SelectSupportCharacter("2");
                GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
                {
                    // The second guide's callback needs the current panel to carry a
                    // ConfigureUIManager.
                    UIManager.currentPanel.GetComponent<ConfigureUIManager>().StartGame();
                });
            });
        }
        base.Init();

    }

    public void UpdateUI()
    {
        int index = 0;
        bool isCurrent = false;
        for (int i = 0; i < 4; i++)
        {
            // index counts only displayed rows, so the rows are numbered 1 to 3 with the main role
            // left out.
            if (i != UIManager.playerInfo.character1id - 1)//弹出窗口中主战角色不显示
            {
                index++;
                isCurrent = false;
                roleIndexs.Add(i + 1);
                dyRole = LocalDataService.GetDyRoleByStId(i + 1);
                // && binds tighter than ||, so each clause pairs one slot number with its own
                // playerInfo field.
                if (curRoleIndex == 1 && dyRole.id == UIManager.playerInfo.character2id ||
                    curRoleIndex == 2 && dyRole.id == UIManager.playerInfo.character3id ||
                    curRoleIndex == 3 && dyRole.id == UIManager.playerInfo.character4id)
                {
                    isCurrent = true;
                }
                this["char" + index + "head"].Set(roleSpriteNames[i]);
                this["char" + index + "level"].Set(dyRole.unlock ? dyRole.level : 0);
                // Unlocked rows show one label if they are the slot's current role and nothing
                // otherwise; locked rows show a different label.
                this["char" + index + "lock"].Set(dyRole.unlock ? isCurrent ? "当前选择" : string.Empty : "尚未解锁");
                if (dyRole.unlock)
                {
                    switch (index)
                    {
                        case 1:
                            // Clearing first stops repeated UpdateUI calls from stacking more
                            // handlers on an unlocked row's button.
                            this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Clear();
                            this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(
                                new EventDelegate(delegate
                                {
                                    SelectSupportCharacter("1");
                                })
                            );
                            break;
                        case 2:
                            this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Clear();
                            this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(
                                new EventDelegate(delegate
                                {
                                    SelectSupportCharacter("2");
                                })
                            );
                            break;
                        case 3:
                            this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Clear();
                            this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(
                                new EventDelegate(delegate
                                {
                                    SelectSupportCharacter("3");
                                })
                            );
                            break;
                    }
                }
                else
                {
                    // Unlike the unlocked branch, this does not clear onClick first.
                    this["char" + index + "button"].target.GetComponent<UIButton>().onClick.Add(
                        new EventDelegate(delegate
                        {
                            UnlockCharacter();
                        })
                    );
                }
            }
        }
        // Places the pop-up under the slot that opened it, using different coordinates when the
        // current panel is ConfigurePanel. Any other curRoleIndex keeps the prefab position.
        switch (curRoleIndex)
        {
            case 1:
                transform.localPosition = UIManager.currentPanel.name.Equals("ConfigurePanel") ?
                    new Vector3(-318f, -100f, 0f) : new Vector3(-129f, -77f, 0f);
                break;
            case 2:
                transform.localPosition = UIManager.currentPanel.name.Equals("ConfigurePanel") ?
                    new Vector3(-96f, -100f, 0f) : new Vector3(101f, -77f, 0f);
                break;
            case 3:
                transform.localPosition = UIManager.currentPanel.name.Equals("ConfigurePanel") ?
                    new Vector3(124f, -100f, 0f) : new Vector3(331f, -77f, 0f);
                break;
        }
    }

    public void SelectSupportCharacter(string index)
    {
        // Turns the 1-based row number into a roleIndexs index. For example, with roleIndexs
        // [1,3,4], "2" gives i = 1, which is role 3.
        int i = int.Parse(index) - 1;
        oldRoleIndex = 0;
        switch (curRoleIndex)
        {
            case 1:
                {
                    // For example, with character2id 4 and character3id 3, choosing role 3 here
                    // sets character2id to 3 and character3id to 4. If the previous value was 0,
                    // the other slot becomes empty.
                    oldRoleIndex = UIManager.playerInfo.character2id;
                    UIManager.playerInfo.character2id = roleIndexs[i];
                    if (UIManager.playerInfo.character3id == roleIndexs[i])
                    {
                        UIManager.playerInfo.character3id = oldRoleIndex;
                    }
                    if (UIManager.playerInfo.character4id == roleIndexs[i])
                    {
                        UIManager.playerInfo.character4id = oldRoleIndex;
                    }
                }
                break;
            case 2:
                {
                    oldRoleIndex = UIManager.playerInfo.character3id;
                    UIManager.playerInfo.character3id = roleIndexs[i];
                    if (UIManager.playerInfo.character2id == roleIndexs[i])
                    {
                        UIManager.playerInfo.character2id = oldRoleIndex;
                    }
                    if (UIManager.playerInfo.character4id == roleIndexs[i])
                    {
                        UIManager.playerInfo.character4id = oldRoleIndex;
                    }
                }
                break;
            case 3:
                {
                    oldRoleIndex = UIManager.playerInfo.character4id;
                    UIManager.playerInfo.character4id = roleIndexs[i];
                    if (UIManager.playerInfo.character2id == roleIndexs[i])
                    {
                        UIManager.playerInfo.character2id = oldRoleIndex;
                    }
                    if (UIManager.playerInfo.character3id == roleIndexs[i])
                    {
                        UIManager.playerInfo.character3id = oldRoleIndex;
                    }
                }
                break;
        }
        // Saves first, then calls the caller's callback (the PVP panel reruns UpdateUI from it),
        // then closes this pop-up.
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        // onSelectCharacter is called unchecked, so the opener must supply it.
        onSelectCharacter();
        Close();
    }

    public void UnlockCharacter()
    {
        // As CharacterUIManager.UnlockCharacter: roles 1 and 4 together, guns 25 and 17 at level 7.
        UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, () =>
        {
            foreach (int id in new int[] { 1, 4 })
            {
                DyRole role = LocalDataService.GetDyRoleByStId(id);
                role.unlock = true;
                // The unlock time is stored as the local DateTime.Now string form.
                role.lastGainExpTime = DateTime.Now.ToString();
                LocalDataService.UpdateDyRole(role);
                DyGun gun = LocalDataService.GetDyGunByStId(id == 1 ? 25 : 17);
                gun.level = 7;
                LocalDataService.UpdateDyGun(gun);
            }
            // Rebuilds the rows so the newly unlocked roles get selection handlers and labels.
            UpdateUI();
        }, null);
    }
}
