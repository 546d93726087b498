/*
 * Persists a list of device ids in a file under Unity's persistent data path, one
 * invariant-culture integer per line, and mirrors the list in the static globalIds. AddNewUserId
 * creates the file holding just the new id when the file is absent. Otherwise it reloads the file,
 * appends the id only if it is missing, and rewrites everything through UpdateUserIds. Both write
 * paths then replace globalIds and send all ids as strings to SessionManager.SendIds. ExistData
 * only reports whether the file exists.
 */
using UnityEngine;
using System.Globalization;
using System.IO;
using System.Collections.Generic;

public class SaveLoad
{
    [System.Serializable]
    public class userIDs {
        public List<long> ids;
    }
    public static userIDs globalIds;
    public static userIDs LoadCurrentIds(){
        userIDs loadedIds = new userIDs();
        loadedIds.ids = new List<long>();
        // Throws if the file is missing; AddNewUserId checks File.Exists before calling this.
        string[] lines = File.ReadAllLines(Application.persistentDataPath +"/deviceIDs.octo");
        for(int i = 0; i < lines.Length; i++){
            long loadedId;
            // Lines that fail to parse, such as blank ones, are skipped; " 42 " trims to 42.
            if(long.TryParse(lines[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out loadedId)){
                loadedIds.ids.Add(loadedId);
            }
        }

        return loadedIds;
    }
    public static void UpdateUserIds(userIDs ids){
        StreamWriter fil;

        // File.Create truncates any existing file, so the given list replaces all stored ids.
        fil = new StreamWriter(File.Create(Application.persistentDataPath + "/deviceIDs.octo" ));
        for(int i = 0; i < ids.ids.Count; i++){
            fil.WriteLine(ids.ids[i].ToString(CultureInfo.InvariantCulture));
        }
        fil.Close();

        globalIds = ids;

        List<string> idStrings = new List<string>();
        for(int i = 0; i < globalIds.ids.Count; i++){
            idStrings.Add(globalIds.ids[i].ToString());
        }

        Singleton<SessionManager>.instance.SendIds(idStrings.ToArray(), resp =>
            {
            }
        );


    }

    public static bool ExistData()
    {
        if (File.Exists(Application.persistentDataPath +"/deviceIDs.octo"))
        {
            return true;
        } 
        else
        {
            return false;
        }		   
    }

    public static void AddNewUserId(long id){

        if (File.Exists(Application.persistentDataPath +"/deviceIDs.octo")){
            // The id is appended only when no stored entry equals it, which keeps this path from
            // adding duplicates to the file.
            int membersCount=0;
            globalIds = LoadCurrentIds();
            for(int i = 0; i < globalIds.ids.Count; i++){
                
                if(id == globalIds.ids[i]){
                    membersCount += 1;
                }
            }
            if(membersCount==0) {
                globalIds.ids.Add(id);
                UpdateUserIds(globalIds);
            }

        } else {
            StreamWriter fil;

            fil = new StreamWriter(File.Create(Application.persistentDataPath + "/deviceIDs.octo" ));
            userIDs newIds = new userIDs();
            newIds.ids = new List<long>();
            newIds.ids.Add(id);
            
            for(int i = 0; i < newIds.ids.Count; i++){
                fil.WriteLine(newIds.ids[i].ToString(CultureInfo.InvariantCulture));
            }
            fil.Close();

            globalIds = newIds;

            List<string> idStrings = new List<string>();
            for(int i = 0; i < globalIds.ids.Count; i++){
                idStrings.Add(globalIds.ids[i].ToString());
            }

            Singleton<SessionManager>.instance.SendIds(idStrings.ToArray(), resp =>
                {
                }
            );
            
            
        }
    }
}
