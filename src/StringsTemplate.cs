/*
 * Holds a fixed table of English UI and scenario strings, keyed by short string ids, and two
 * static ways to read it. Dic fills the shared msData dictionary the first time it runs, guarded
 * by the msIsInit flag, and returns that dictionary on every call. Lis calls Dic first, so it
 * works even if nothing has read the table yet. It then returns the entries whose keys begin with
 * a colon-joined prefix built from its arguments. Each entry is a StringsTemplate whose key field
 * equals its dictionary key and whose only filled text column is text_en.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Strings Template
/// </summary>
public partial class StringsTemplate
{
    /// <summary>
    /// Lookup id. Dic sets it before the Add and adds under temp.key, so for the built-in rows this
    /// field and the dictionary key always agree.
    /// </summary>
    public string key;
    /// <summary>
    /// Per-language text columns run from here through text_br. No method here picks a language; a
    /// caller chooses one by which field it reads.
    /// </summary>
    public string text_zh;
    /// <summary>
    /// The one column Dic fills. A few values carry a "{0}" composite-format placeholder, so a
    /// caller must format them with an argument before showing them.
    /// </summary>
    public string text_en;
    public string text_jp;
    public string text_kr;
    public string text_fr;
    public string text_de;
    public string text_ru;
    public string text_cht;
    public string text_vi;
    public string text_it;
    public string text_br;


    /// <summary>
    /// Returns every entry whose key, with a colon appended, starts with the arguments joined as
    /// "a:b:...:". Lis("1001_t1") builds "1001_t1:", and the stored "1001_t1" becomes "1001_t1:",
    /// which is an exact match. Lis("1001") builds "1001:", which "1001_t1:" does not start with,
    /// so a one-part prefix does not gather the underscore-separated scenario rows. With no
    /// arguments the prefix is empty and every entry is returned. A new list is built on each call,
    /// but the objects in it are the ones held in msData.
    /// </summary>
    public static List<StringsTemplate> Lis(params object[] keys)
    {
        // Called so that msData is filled on first use. Its return value is ignored because msData
        // is read directly below.
        StringsTemplate.Dic();
        // Starts empty, so a call with no arguments matches every key, since every string starts
        // with the empty string.
        string key = string.Empty;
        // Each argument is turned into text with ToString, so the int 10000 and the string "10000"
        // build the same prefix "10000:". A null element throws NullReferenceException at the
        // ToString call.
        foreach (var subKey in keys)
        {
            // Every part, the last included, gets a trailing colon, so the prefix ends on a
            // separator. The prefix "1000:" therefore cannot match the key "10000", which becomes
            // "10000:".
            key += subKey.ToString() + ":";
        }

        // A fresh list is made on each call, so callers may add to or clear it without touching
        // msData.
        List<StringsTemplate> list = new List<StringsTemplate>();
        // Scans the whole dictionary on every call. A prefix test cannot use the hashed key
        // lookup, so the cost grows with the number of rows.
        foreach (var item in StringsTemplate.msData)
        {
            // The same colon is appended to each stored key so that an exact match still passes
            // StartsWith. Without it, "10000" would not start with "10000:" and single-id lookups
            // would find nothing.
            var keyStr = item.Key.ToString() + ":";
            // StartsWith with a string and no StringComparison uses culture-sensitive comparison.
            // The keys here are ASCII digits, letters and underscores.
            if (keyStr.StartsWith(key))
            {
                // Results come in msData's enumeration order, not in key order; no sorting is done
                // here.
                list.Add(item.Value);
            }
        }

        // Returns an empty list, never null, when nothing matches.
        return list;
    }

    /// <summary>
    /// Returns msData on every call, but adds the built-in rows only while msIsInit is false. Every
    /// call after the first returns the same dictionary instance, so a change a caller makes to it
    /// is seen by Lis and by later Dic callers.
    /// </summary>
    public static Dictionary<string, StringsTemplate> Dic()
    {
        // Only text_en is filled; the other language columns stay null.
        if (!msIsInit)
        {
            // The flag is set before any Add, so the filling block runs at most once while
            // msIsInit stays true. If an Add throws partway, the flag is already set, and later
            // calls return the partly filled dictionary without trying again.
            msIsInit = true;
            {
                // Each row gets its own brace block so the local name temp can be reused. The
                // object is created, keyed, given text and then added. Dictionary.Add throws
                // ArgumentException when the key is already present, so each key below must be
                // distinct and must not already be in msData.
                var temp = new StringsTemplate();
                // The five-digit numeric ids, 10000 to 10040, form a block apart from the
                // "NNNN_xx" scenario ids. They are not consecutive, so an id in between, such as
                // "10001", is simply absent and indexing msData with it throws
                // KeyNotFoundException.
                temp.key = "10000";
                temp.text_en = "Please wait.";
                // The entry is added under temp.key at insert time. Changing the object's key
                // field later would not re-key the dictionary entry.
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10013";
                temp.text_en = "No network connection.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10014";
                temp.text_en = "The video is not ready yet. Please try again later.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10016";
                temp.text_en = "This level is locked.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10025";
                temp.text_en = "Come and play this game with me!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10026";
                temp.text_en = "The video failed. Please try again.";
                msData.Add(temp.key, temp);
            }
            {
                // 10028 and 10037 hold "{0}" placeholders. For example, string.Format on "Day {0}"
                // with 3 gives "Day 3"; shown without formatting, the braces appear as-is.
                var temp = new StringsTemplate();
                temp.key = "10028";
                temp.text_en = "Day {0}";
                msData.Add(temp.key, temp);
            }
            {
                // 10029 holds a URL rather than display prose, stored in the same text_en column
                // as the messages.
                var temp = new StringsTemplate();
                temp.key = "10029";
                temp.text_en = "https://example.com/privacy";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10037";
                temp.text_en = "Level {0}";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "10040";
                temp.text_en = "Loading failed. Please try again.";
                msData.Add(temp.key, temp);
            }
            {
                // The scenario rows start here. Each id is a four-digit group number, an
                // underscore and a suffix. Groups 1001 to 1006 have eight rows each, with the
                // suffixes t1, 1a, 1b, 1c, 2a, 2b, 2c and t2. Because Lis joins parts with a colon
                // rather than an underscore, these rows are fetched one full id at a time, for
                // example Lis("1001_2b").
                var temp = new StringsTemplate();
                temp.key = "1001_t1";
                temp.text_en = "Who is at the door?";
                msData.Add(temp.key, temp);
            }
            {
                // The digit and letter suffix gives three options, a to c, for each of two steps.
                // The table stores only text, and nothing here marks which option goes with which
                // outcome.
                var temp = new StringsTemplate();
                temp.key = "1001_1a";
                temp.text_en = "Hit him with the lamp";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1001_1b";
                temp.text_en = "Hide in the closet";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1001_1c";
                temp.text_en = "Call the police";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1001_2a";
                temp.text_en = "Run to the window";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1001_2b";
                temp.text_en = "Light the lamp again";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1001_2c";
                temp.text_en = "Turn on the alarm";
                msData.Add(temp.key, temp);
            }
            {
                // t2 closes each group from 1001 to 1006. These rows follow the option rows only
                // in insertion order, which Dictionary enumeration does not promise to keep.
                var temp = new StringsTemplate();
                temp.key = "1001_t2";
                temp.text_en = "Safe at last!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_t1";
                temp.text_en = "A dog is growling at me!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_1a";
                temp.text_en = "Throw it a bone";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_1b";
                temp.text_en = "Run away";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_1c";
                temp.text_en = "Call its owner";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_2a";
                temp.text_en = "Shout at it";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_2b";
                temp.text_en = "Give it another bone";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_2c";
                temp.text_en = "Blow the whistle";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1002_t2";
                temp.text_en = "Good dog!";
                msData.Add(temp.key, temp);
            }
            {
                // The same wording can sit under more than one id: "Call the fire brigade" appears
                // under 1003_2c and again under 1012_1a. Keys must be unique; texts need not be.
                var temp = new StringsTemplate();
                temp.key = "1003_t1";
                temp.text_en = "Something is burning!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_1a";
                temp.text_en = "Turn off the stove";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_1b";
                temp.text_en = "Pour water on the oil";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_1c";
                temp.text_en = "Use the extinguisher";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_2a";
                temp.text_en = "Open the oven";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_2b";
                temp.text_en = "Cover the pan";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_2c";
                temp.text_en = "Call the fire brigade";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1003_t2";
                temp.text_en = "The fire is out.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_t1";
                temp.text_en = "The boat is sinking!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_1a";
                temp.text_en = "Put on a life jacket";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_1b";
                temp.text_en = "Jump in without one";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_1c";
                temp.text_en = "Send an SOS";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_2a";
                temp.text_en = "Swim to the shark";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_2b";
                temp.text_en = "Wave the flag";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_2c";
                temp.text_en = "Fire a flare";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1004_t2";
                temp.text_en = "Rescued!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_t1";
                temp.text_en = "A storm is coming!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_1a";
                temp.text_en = "Go inside";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_1b";
                temp.text_en = "Stand under the tree";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_1c";
                temp.text_en = "Shelter in the car";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_2a";
                temp.text_en = "Hold the metal pole";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_2b";
                temp.text_en = "Close the shutters";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_2c";
                temp.text_en = "Listen to the radio";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1005_t2";
                temp.text_en = "The storm has passed.";
                msData.Add(temp.key, temp);
            }
            {
                // Group 1006 keeps the eight-row layout.
                var temp = new StringsTemplate();
                temp.key = "1006_t1";
                temp.text_en = "The lift has stopped!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_1a";
                temp.text_en = "Press the alarm button";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_1b";
                temp.text_en = "Force the doors open";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_1c";
                temp.text_en = "Call for help";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_2a";
                temp.text_en = "Climb through the roof";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_2b";
                temp.text_en = "Press the button again";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_2c";
                temp.text_en = "Use the intercom";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1006_t2";
                temp.text_en = "The doors are open!";
                msData.Add(temp.key, temp);
            }
            {
                // Groups 1007 to 1020 have only two rows each, with the suffixes 1a and 1b and no
                // t1 or t2. Looking up "1007_t1" finds nothing, so such ids need TryGetValue or
                // ContainsKey rather than the indexer, which throws KeyNotFoundException.
                var temp = new StringsTemplate();
                temp.key = "1007_1a";
                temp.text_en = "Lock the door";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1007_1b";
                temp.text_en = "Open the door";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1008_1a";
                temp.text_en = "Turn off the gas";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1008_1b";
                temp.text_en = "Light a match";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1009_1a";
                temp.text_en = "Swim to the shore";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1009_1b";
                temp.text_en = "Swim out to sea";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1010_1a";
                temp.text_en = "Stay on the path";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1010_1b";
                temp.text_en = "Follow the stranger";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1011_1a";
                temp.text_en = "Wear a helmet";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1011_1b";
                temp.text_en = "Ride without one";
                msData.Add(temp.key, temp);
            }
            {
                // This row has the same text as 1003_2c under a different key, so editing one
                // leaves the other unchanged.
                var temp = new StringsTemplate();
                temp.key = "1012_1a";
                temp.text_en = "Call the fire brigade";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1012_1b";
                temp.text_en = "Hide under the bed";
                msData.Add(temp.key, temp);
            }
            {
                // "Hold the railing" appears here and again under 2006_1a. Each is its own object,
                // so changing one text does not change the other.
                var temp = new StringsTemplate();
                temp.key = "1013_1a";
                temp.text_en = "Hold the railing";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1013_1b";
                temp.text_en = "Run down the stairs";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1014_1a";
                temp.text_en = "Keep the receipt";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1014_1b";
                temp.text_en = "Throw it away";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1015_1a";
                temp.text_en = "Wait for the green light";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1015_1b";
                temp.text_en = "Cross on red";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1016_1a";
                temp.text_en = "Ask a teacher";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1016_1b";
                temp.text_en = "Keep it secret";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1017_1a";
                temp.text_en = "Back away slowly";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1017_1b";
                temp.text_en = "Pet the dog";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1018_1a";
                temp.text_en = "Check the ice first";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1018_1b";
                temp.text_en = "Skate to the middle";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1019_1a";
                temp.text_en = "Step off the tracks";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1019_1b";
                temp.text_en = "Pick up the coin";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1020_1a";
                temp.text_en = "Leave the building";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "1020_1b";
                temp.text_en = "Take the lift";
                msData.Add(temp.key, temp);
            }
            {
                // Groups 2001 to 2006 use a third layout of five rows each: t1, then 1a to 1c,
                // then t2, with no second step.
                var temp = new StringsTemplate();
                temp.key = "2001_t1";
                temp.text_en = "A stranger follows me home.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2001_1a";
                temp.text_en = "Ring the neighbour's bell";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2001_1b";
                temp.text_en = "Walk into the dark alley";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2001_1c";
                temp.text_en = "Take a taxi";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2001_t2";
                temp.text_en = "I made it home!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2002_t1";
                temp.text_en = "Someone is in my garden.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2002_1a";
                temp.text_en = "Switch on the garden lights";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2002_1b";
                temp.text_en = "Go out to look";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2002_1c";
                temp.text_en = "Lock the back door";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2002_t2";
                temp.text_en = "It was only a cat!";
                msData.Add(temp.key, temp);
            }
            {
                // 2003_t1 and 2003_1a have nearly or exactly the wording of 1006_t1 and 1006_1a.
                // They are still separate rows with separate objects.
                var temp = new StringsTemplate();
                temp.key = "2003_t1";
                temp.text_en = "The lift has stopped.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2003_1a";
                temp.text_en = "Press the alarm button";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2003_1b";
                temp.text_en = "Climb out of the hatch";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2003_1c";
                temp.text_en = "Call the building guard";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2003_t2";
                temp.text_en = "The doors open at last!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2004_t1";
                temp.text_en = "The lights went out.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2004_1a";
                temp.text_en = "Find the torch";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2004_1b";
                temp.text_en = "Walk down the stairs blind";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2004_1c";
                temp.text_en = "Check the fuse box";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2004_t2";
                temp.text_en = "Light again!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2005_t1";
                temp.text_en = "A thief grabs my bag!";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2005_1a";
                temp.text_en = "Shout for help";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2005_1b";
                temp.text_en = "Chase him alone";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2005_1c";
                temp.text_en = "Trip him with my umbrella";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2005_t2";
                temp.text_en = "I got my bag back!";
                msData.Add(temp.key, temp);
            }
            {
                // The last group, 2006, follows the same five-row layout.
                var temp = new StringsTemplate();
                temp.key = "2006_t1";
                temp.text_en = "The bridge is shaking.";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2006_1a";
                temp.text_en = "Hold the railing";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2006_1b";
                temp.text_en = "Jump into the river";
                msData.Add(temp.key, temp);
            }
            {
                var temp = new StringsTemplate();
                temp.key = "2006_1c";
                temp.text_en = "Run to the far side";
                msData.Add(temp.key, temp);
            }
            {
                // This is the final row. A new row needs its own brace block and a key not used
                // above, or the first Dic call will throw at that Add.
                var temp = new StringsTemplate();
                temp.key = "2006_t2";
                temp.text_en = "Solid ground!";
                msData.Add(temp.key, temp);
            }
        }
        // Reached on every call, whether or not filling ran. The shared instance is returned, not
        // a copy.
        return msData;
    }
}
