/*
 * Keeps the character roster as a persistent singleton and answers queries about it. It reports
 * which character is selected, finds entries by id, and tells whether locked characters remain
 * overall or in a category. It also unlocks a random locked character.
 */
using System.Collections.Generic;
using UnityEngine;

public class LibraryRunners : MonoBehaviour
{

    [System.Serializable]
    public class Runner
    {
        public string nameId;
        public Category category;
        public bool selected;
        public bool unlocked;
        public bool unlockedInShop;
        public Sprite portrait;
        public GameObject skin;
    }

    public static LibraryRunners instance;
    public List<Runner> runnerList;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(this);
    }

    public void SetSelectedRunner(string selectedId)
    {
        // Marks every entry with a matching id as selected and clears all others. An unknown id
        // leaves none selected, and GetSelectedRunner then returns null.
        for (int i = 0; i < runnerList.Count; i++)
        {
            if (runnerList[i].nameId == selectedId)
            {
                runnerList[i].selected = true;
            }
            else
            {
                runnerList[i].selected = false;
            }
        }
    }

    public Runner GetSelectedRunner()
    {
        // Returns the first selected entry, or null when none is selected.
        for (int i = 0; i < runnerList.Count; i++)
        {
            if (runnerList[i].selected == true)
            {
                return runnerList[i];
            }
        }

        return null;
    }

    public Runner GetRunner(string runnerId)
    {
        for (int i = 0; i < runnerList.Count; i++)
        {
            if(runnerList[i].nameId == runnerId)
            {
                return runnerList[i];
            }
        }

        return null;
    }

    public bool CheckIfThereAreLockedCharacters()
    {
        for (int i = 0; i < runnerList.Count; i++)
        {
            if(!runnerList[i].unlocked)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the category has at least counter locked runners, so a counter of 0 always
    /// gives true.
    /// </summary>
    public bool CheckIfThereAreLockedCharacters(Category category, int counter)
    {
        int total = 0;
        for (int i = 0; i < runnerList.Count; i++)
        {
            if (!runnerList[i].unlocked && 
                runnerList[i].category == category)
            {
                total++;
            }
        }
        print("restantes" + total);
        return total >= counter;
    }

    /// <summary>
    /// Collects the indices of locked runners and picks one uniformly, since the integer
    /// Random.Range excludes its upper bound. At least one runner must still be locked, which
    /// CheckIfThereAreLockedCharacters can confirm first.
    /// </summary>
    public Runner UnlockRandomRunner()
    {
        List<int> positions = new List<int>();
        for (int i = 0; i < runnerList.Count; i++)
        {
            if(!runnerList[i].unlocked)
            {
                positions.Add(i);
            }
        }

        var rng = Random.Range(0, positions.Count);
        runnerList[positions[rng]].unlocked = true;
        return runnerList[positions[rng]];
    }

    /// <summary>
    /// Works like the overload above but only within one category; the category overload of
    /// CheckIfThereAreLockedCharacters confirms that such a runner exists.
    /// </summary>
    public Runner UnlockRandomRunner(Category category)
    {
        List<int> positions = new List<int>();
        for (int i = 0; i < runnerList.Count; i++)
        {
            if (!runnerList[i].unlocked && 
                runnerList[i].category == category)
            {
                positions.Add(i);
            }
        }

        var rng = Random.Range(0, positions.Count);
        runnerList[positions[rng]].unlocked = true;
        return runnerList[positions[rng]];
    }
}
