/*
 * On entering the state, this starts save-data initialization with Loaded as its callback, then
 * gives every player profile whose name is empty a localized colour name. Loaded reloads the user
 * option settings and the input bindings.
 */
using UnityEngine;

public class InitializeSaveData : StateMachineBehaviour
{

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The naming below runs after this call returns, whether or not Loaded has been called by
        // then.
        PersistantData.InitializeSaveData(Loaded);

        //gives each player profile without a name the default name of its colour
        if (PlatformManager.instance.PlayerProfiles != null && PlatformManager.instance.PlayerProfiles.Count > 0)
        {
            // The index picks the colour: 0 is red, 1 is blue, 2 is yellow and 3 is green.
            // Profiles past index 3 match no case and keep their empty name.
            for (int i = 0; i < PlatformManager.instance.PlayerProfiles.Count; i++)
            {
                switch(i)
                {
                    case 0:
                        // Only an exactly empty name is replaced. A null name does not equal
                        // string.Empty, so it stays null.
                        if (PlatformManager.instance.PlayerProfiles[i].m_Name == string.Empty)
                        {
                            PlatformManager.instance.PlayerProfiles[i].m_Name = (LocalizationDictionary.GetTextFromKey("red"));
                        }
                        break;
                    case 1:
                        if (PlatformManager.instance.PlayerProfiles[i].m_Name == string.Empty)
                        {
                            PlatformManager.instance.PlayerProfiles[i].m_Name = (LocalizationDictionary.GetTextFromKey("blue"));
                        }
                        break;
                    case 2:
                        if (PlatformManager.instance.PlayerProfiles[i].m_Name == string.Empty)
                        {
                            PlatformManager.instance.PlayerProfiles[i].m_Name = (LocalizationDictionary.GetTextFromKey("yellow"));
                        }
                        break;
                    case 3:
                        if (PlatformManager.instance.PlayerProfiles[i].m_Name == string.Empty)
                        {
                            PlatformManager.instance.PlayerProfiles[i].m_Name = (LocalizationDictionary.GetTextFromKey("green"));
                        }
                        break;

                }
            }
        }
    }

    private void Loaded()
    {
        ArrowheadsOptionsManager.LoadUserSettings();
        PlayerInputManager.LoadBindings();
    }
}
