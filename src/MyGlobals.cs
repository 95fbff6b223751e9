/*
 * Keeps one component alive across scene loads and, in Awake, fills two string lists with the same
 * twelve entries in the same order.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyGlobals : MonoBehaviour 
{
      /// <summary>
      /// Index 0 is "cataT", then "cata5" up to "cata25" in steps of two, so index 3 holds "cata9".
      /// </summary>
      public List<string> listLevels = new List<string>();
      /// <summary>
      /// Holds the same entries as listLevels, so any index gives the same string in both lists.
      /// </summary>
      public List<string> listLevelsNumber = new List<string>();
      public bool hasRemovedCata;
     
      public void Awake()
      {

            // Make this object persist between scenes
            DontDestroyOnLoad(this);

            // ListLevels
            listLevels.Add("cataT");
            listLevels.Add("cata5");
            listLevels.Add("cata7");
            listLevels.Add("cata9");
            listLevels.Add("cata11");
            listLevels.Add("cata13");
            listLevels.Add("cata15");
            listLevels.Add("cata17");
            listLevels.Add("cata19");
            listLevels.Add("cata21");
            listLevels.Add("cata23");
            listLevels.Add("cata25");

            listLevelsNumber.Add("cataT");
            listLevelsNumber.Add("cata5");
            listLevelsNumber.Add("cata7");
            listLevelsNumber.Add("cata9");
            listLevelsNumber.Add("cata11");
            listLevelsNumber.Add("cata13");
            listLevelsNumber.Add("cata15");
            listLevelsNumber.Add("cata17");
            listLevelsNumber.Add("cata19");
            listLevelsNumber.Add("cata21");
            listLevelsNumber.Add("cata23");
            listLevelsNumber.Add("cata25");

      }

      /// <summary>
      /// Empty body, so scene loads change neither list.
      /// </summary>
      public void OnLevelWasLoaded(int level)
      {

      }

}
