/*
 * Static helpers that keep point and key totals in PlayerPrefs, append debug lines to a daily log
 * file, hash level XML with SHA-256, and read a level's name and ID from XML text or a file.
 * Official and custom point totals are kept apart, and any positive gain in either is also added
 * to the lifetime total.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Security.Cryptography;

public class Gamefile : MonoBehaviour {
    
    public const int gameVersion = 3; //internal version number
    public const string bundleVersion = "2.4.1"; //bundle version
    
    public static bool enableLogs = false; //global variable to enable / disable error logging

    public static void AddOfficialPoints(int points) {
        int oldPoints = PlayerPrefs.GetInt("o_Points", 0);
        int newPoints = oldPoints + points;
        PlayerPrefs.SetInt("o_Points", newPoints);

        // Negative amounts lower this total but leave lifetime points alone, so -10 followed by
        // +10 still raises the lifetime total by 10.
        if (points > 0) {
            AddLifetimePoints(points);
        }
    }

    public static void AddCustomPoints(int points) {
        int oldPoints = PlayerPrefs.GetInt("c_Points", 0);
        int newPoints = oldPoints + points;
        PlayerPrefs.SetInt("c_Points", newPoints);

        if (points > 0) {
            AddLifetimePoints(points);
        }
    }
    
    public static void AddLifetimePoints(int points) {
        int oldPoints = PlayerPrefs.GetInt("p_Points", 0);
        int newPoints = oldPoints + points;
        PlayerPrefs.SetInt("p_Points", newPoints);
    }

    public static void AddResetKeys(int keys) {
        int oldKeys = PlayerPrefs.GetInt("r_Keys", 0);
        int newKeys = oldKeys + keys;
        PlayerPrefs.SetInt("r_Keys", newKeys);
    }
    
    public static void LogText(string text) {
		// Each calendar day gets its own file, named by date, in a Logs folder under persistent
		// data.
		String filepath = Application.persistentDataPath + "/Logs/" + System.DateTime.Now.ToString("yyyyMMdd") + "_Debug.txt";
		if (enableLogs) {
			if (!Directory.Exists(Path.GetDirectoryName(filepath))) {
				Directory.CreateDirectory (Path.GetDirectoryName (filepath));
			}
			// 'hh' gives a 12-hour hour with no AM/PM marker.
			File.AppendAllText(filepath, System.DateTime.Now.ToString("hh:mm:ss.fff") + "\t" + text + System.Environment.NewLine,Encoding.ASCII);
		}
    }
    
    public static string GenerateHashCode(XDocument xml) {
        //LevelData elements are removed before hashing.
        xml.Descendants("LevelData").Remove();
        // Removing carriage returns makes CRLF and LF copies hash the same. The removal above
        // changes the caller's document. The result is 64 lowercase hex characters.
        byte[] data = Encoding.UTF8.GetBytes(xml.ToString().Replace("\r", string.Empty));
        var sha2 = new SHA256Managed();
        byte[] hash = sha2.ComputeHash(data);
        var sb = new StringBuilder();
        foreach (byte b in hash) {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }
    
    public static Assets.Scripts.User_Interface.Main_Menu.LevelModel GetLevelInfo(string xml)    {
        XDocument xDocument;
        var model = new Assets.Scripts.User_Interface.Main_Menu.LevelModel();
        try {
            XmlReaderSettings settings = new XmlReaderSettings();
            // With no resolver, external resources the XML refers to are not fetched while
            // loading.
            settings.XmlResolver = null;
            // The argument is read as a file path when such a file exists, and otherwise parsed as
            // XML text.
            if (File.Exists(xml))
            {
                using (FileStream stream = File.OpenRead(xml))
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    xDocument = System.Xml.Linq.XDocument.Load(reader);
                }
            }
            else
            {
                using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
                {
                    xDocument = System.Xml.Linq.XDocument.Load(reader);
                }
            }

            if (xDocument != null)
            {
                // A root without a LevelData element, or a LevelData missing either attribute,
                // throws here, and the exception reaches the caller.
                model.Name = xDocument.Root.Element("LevelData").Attribute("Name").Value;
                model.ID = xDocument.Root.Element("LevelData").Attribute("ID").Value;
            }
        } catch (Exception) {
            throw;
        }
        return model;
    }
}
