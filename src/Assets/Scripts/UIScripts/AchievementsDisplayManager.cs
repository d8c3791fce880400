/*
 * Shows each achievement as locked or unlocked by switching a pair of scene objects, and reads
 * that state back. Both public methods call Init first, which builds a name-to-holder lookup from
 * the inspector array once; later calls reuse that lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using _DDNetLibs;


namespace Assets.Scripts.UIScripts
{
    class AchievementsDisplayManager : zfMonoBehaviourSingleton<AchievementsDisplayManager>
    {

        public AchievementHolder[] AchievementIconsList;

        Dictionary<string, AchievementHolder> AchievementsIconsDict;

        bool initialized = false;

        private void Init()
        {
            if (initialized)
            {
                return;
            }

            initialized = true;

            AchievementsIconsDict = new Dictionary<string, AchievementHolder>();

            foreach (AchievementHolder achievementHolder in AchievementIconsList)
            {
                // If two holders share a name, the later one in the array wins.
                AchievementsIconsDict[achievementHolder.Name] = achievementHolder;
            }

        }


        public void SetAchievementIcon(bool unlocked, string name)
        {
            Init();
            if (AchievementsIconsDict.ContainsKey(name))
            {
                // The two images are always set to opposite states, so only one of them is
                // visible.
                AchievementsIconsDict[name].LockedImage.SetActive(!unlocked);
                AchievementsIconsDict[name].UnlockedImage.SetActive(unlocked);
            }
            else
            {
                Db.LogWarning("Achievementsmanager doesn't know: " + name);
            }


        }

        public bool AchievementSet(string name)
        {
            Init();
            try
            {
                // The unlocked state is read back from the UnlockedImage's own active flag, so the
                // scene objects are the only record of it.
                return AchievementsIconsDict[name].UnlockedImage.activeSelf;
            }
            catch (KeyNotFoundException ex)
            {
                Db.LogError("Couldnt find: " + name);
                // Unlike SetAchievementIcon, which only warns, an unknown name here is logged and
                // the exception still reaches the caller.
                throw ex;
            }
        }

    }

    [System.Serializable]
    public class AchievementHolder
    {
        public string Name;
        public GameObject LockedImage;
        public GameObject UnlockedImage;
    }
}
