// The start's layout: plays the part of Unity's scenes, which are not here. It lays out "StartScene"
// and "FiefMap" as the scenes would (objects named as the scripts' fields name them, the scripts on
// them, every reference filled, the starting state), registers the Resources (blank placeholder
// sprites and the planet and label prefabs) and wires Unity's UI events to the scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Everything here is static and shared: Register fills Engine.Scenes and Resources, and each
    /// scene's builder calls Build. Build replaces the made list and reuses the assets cache, and
    /// Ensure, Fill and Resolve all work on that list, so they only make sense inside a Build.
    /// </summary>
    public static class Layout
    {
        /// <summary>
        /// Every MonoBehaviour subclass in the assembly that holds Backend. Each scene takes a
        /// subset, and Build's wiring looks here for the script whose type name equals an object's
        /// name.
        /// </summary>
        static readonly Type[] Scripts = typeof(Backend).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour))).ToArray();
        /// <summary>
        /// Scripts that belong to FiefMap. StartScene also takes Canvas_DownloadData and
        /// Canvas_Footer, so those two are placed in both scenes.
        /// </summary>
        static readonly string[] MapScripts = { "FiefMap", "Canvas_MainMenu", "Button_Exit_CanvasMainMenu", "Button_Logout_Canvas_MainMenu", "Canvas_DownloadData", "Canvas_Footer" };
        /// <summary>
        /// Objects whose Canvas is disabled when a scene is built; every other Canvas among the
        /// built objects is enabled.
        /// </summary>
        static readonly string[] Hidden = { "Canvas_Signup", "Canvas_CreateProfile", "Canvas_DialogBoxOK", "Canvas_DialogBoxYesNo", "Canvas_DownloadData", "Canvas_MainMenu" };
        /// <summary>
        /// Controls that start non-interactable in StartScene. Each must exist and carry a
        /// Selectable, or StartScene throws on the lookup.
        /// </summary>
        static readonly string[] Locked = { "Button_Login_CanvasLogin", "Button_Signup_CanvasSignup", "Button_Create_CanvasCreateProfile", "ToggleSquare_RememberMe_CanvasLogin", "ToggleSquare_RememberMe_CanvasSignup" };
        // Fields whose names differ from what they mean ("Script.field" to object or asset).
        static readonly Dictionary<string, string> ByHand = new Dictionary<string, string>
        {
            ["ToggleRadio_GenderFemale_CanvasCreateProfile.CanvasCreateProfile_GO"] = "Canvas_CreateProfile",
            ["Button_Cancel_CanvasSignup.Canvas_Signup_GameObject"] = "Canvas_Signup",
            ["Button_Cancel_CanvasSignup.Canvas_DialogBoxOK_CanvasSignup_GO"] = "Canvas_DialogBoxOK",
            ["Button_Cancel_CanvasSignup.Canvas_DialogBoxYesNo_CanvasSignup_GO"] = "Canvas_DialogBoxYesNo",
            ["Torberel_Auth_Signup_Portal.Text_StatusMessage_GO"] = "Text_StatusMessage_CanvasSignup",
            ["FiefMap.cursorTexture"] = "Texture_Cursor",
        };
        // Objects whose names name no canvas, and where they sit.
        static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
        {
            ["Image_BarLoading_Fill"] = "Canvas_DownloadData",
            ["Text_StatusMessage_CanvasDataDownload"] = "Canvas_DownloadData",
            ["Text_RecoverPassword"] = "Canvas_RecoverPassword",
            ["AudioSource_Music"] = "Music",
        };
        /// <summary>
        /// One asset per name for the whole run, so every field naming the same asset gets the same
        /// instance in both scenes. The key is the name alone: whatever type is asked for first
        /// under a name is what later requests get.
        /// </summary>
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>
        /// Objects that Ensure created during the current Build. Fill and the wiring loop only
        /// visit what is in this list.
        /// </summary>
        static List<GameObject> made;

        /// <summary>Registers both scenes and the Resources; the URLs go to Backend_Account, as the
        /// scene's values would.</summary>
        public static void Register(string portalUrl, string jalrolioUrl)
        {
            // Register can run again for a new run (Player.Start calls it after Engine.Reset), so
            // assets from the last run are dropped.
            assets.Clear();
            // Each load of StartScene runs its builder again and sets the URLs anew. FiefMap
            // places only the map's scripts and adds no sound scripts.
            Engine.Scenes["StartScene"] = () => StartScene(portalUrl, jalrolioUrl);
            Engine.Scenes["FiefMap"] = () => Build(Scripts.Where(t => MapScripts.Contains(t.Name)), false);
            // Registers 86 avatar sprites, numbered with two digits. Male runs from Avatar_Male_01
            // to Avatar_Male_38, and i = 7 gives Avatar_Male_07.
            foreach (var (gender, count) in new[] { ("Male", 38), ("Female", 32), ("Unknown", 16) })
                for (int i = 1; i <= count; i++)
                    Resources.Register($"Sprites/Avatars/{gender}/Avatar_{gender}_{i:00}", new Sprite { name = $"Avatar_{gender}_{i:00}" });
            // Each planet prefab is a root carrying Planet, with a child named Light carrying a
            // Light.
            foreach (var skin in new[] { "Planet_Desert", "Planet_Ice", "Planet_Ocean", "Planet_Terran" })
                Resources.Register("Prefabs/Planet/" + skin, Prefab(skin, typeof(Planet), "Light", typeof(Light)));
            Resources.Register("Prefabs/Misc/Canvas_SystemName", Prefab("Canvas_SystemName", typeof(Canvas), "Text_SystemName", typeof(TextMeshProUGUI)));
        }

        /// <summary>
        /// Builds a two-level object: a root with one component, and one named child with another
        /// component, parented under it.
        /// </summary>
        static GameObject Prefab(string name, Type component, string childName, Type childComponent)
        {
            var prefab = new GameObject(name);
            prefab.AddComponent(component);
            var child = new GameObject(childName);
            child.AddComponent(childComponent);
            child.transform.SetParent(prefab.transform);
            return prefab;
        }

        static void StartScene(string portalUrl, string jalrolioUrl)
        {
            // StartScene gets every script outside MapScripts plus the two shared canvases. Planet
            // is left out because it only lives in the planet prefabs. SFX_ scripts other than
            // SFX_Notifications are left out because Build's sound pass puts them on the controls
            // themselves.
            Build(Scripts.Where(t => !MapScripts.Contains(t.Name) || t.Name is "Canvas_DownloadData" or "Canvas_Footer")
                .Where(t => t.Name != "Planet" && (!t.Name.StartsWith("SFX_") || t.Name == "SFX_Notifications")), true);
            // This runs after Build, so Backend_Account already exists. If that script were
            // missing from the assembly, Find would give null and this line would throw.
            var account = GameObject.Find("Backend_Account").GetComponent<Backend_Account>();
            account.portal_url = portalUrl;
            account.jalrolio_url = jalrolioUrl;
            foreach (var name in Locked) GameObject.Find(name).GetComponent<Selectable>().interactable = false;
            // One group for the three gender radios. With it, clicking a radio that is already
            // chosen leaves it on (see Player.Do).
            var group = new ToggleGroup();
            foreach (var gender in new[] { "Male", "Female", "Unknown" })
                GameObject.Find($"ToggleRadio_Gender{gender}_CanvasCreateProfile").GetComponent<Toggle>().group = group;
            var profile = GameObject.Find("Canvas_CreateProfile").GetComponent<Canvas_CreateProfile>();
            // Overwrites the onClick that Build gave every Button (a SendMessage of OnClick), so
            // this button calls PickRandomAvatar directly. It must stay after Build, or Build
            // would overwrite it.
            GameObject.Find("Button_Random_CanvasCreateProfile").GetComponent<Button>().onClick = profile.PickRandomAvatar;
            var music = GameObject.Find("AudioSource_Music").GetComponent<AudioSource>();
            // Made here rather than through Asset, so it is not cached and runs 120 seconds, where
            // Asset gives music clips 30.
            music.clip = new AudioClip { name = "Music_Title", length = 120 };
            music.loop = true;
            music.playOnAwake = true;
        }

        /// <summary>Places the scripts, each on an object named after it, fills their fields (twice,
        /// the second time with the sound scripts of the start screens in place), wires the UI
        /// events and sets the starting state.</summary>
        static void Build(IEnumerable<Type> scripts, bool withSounds)
        {
            made = new List<GameObject>();
            foreach (var type in scripts)
            {
                // Particle_System goes on an object named "Particle System", with a space, so
                // lookups must use that name.
                var go = Ensure(type == typeof(Particle_System) ? "Particle System" : type.Name);
                go.AddComponent(type);
                // Button_ scripts get a Button, so the wiring below and Player's click find a
                // Selectable on them.
                if (type.Name.StartsWith("Button_")) Need(go, typeof(Button));
            }
            // The first Fill creates the referenced objects and adds components such as InputField
            // and Toggle through Need. The sound pass below keys on those components, so it must
            // come after.
            Fill();
            if (withSounds)
                foreach (var go in made.ToList())
                {
                    // Buttons with Portrait in their name get SFX_Arrow; other buttons get
                    // SFX_Button.
                    if (go.GetComponent<Button>() != null) go.AddComponent(go.name.Contains("Portrait") ? typeof(SFX_Arrow) : typeof(SFX_Button));
                    if (go.GetComponent<InputField>() != null) go.AddComponent<SFX_InputField>();
                    if (go.GetComponent<Toggle>() != null) go.AddComponent<SFX_Toggle>();
                }
            // The second Fill gives the new SFX scripts their fields. The other scripts get the
            // same values again, since Ensure, Asset and Need return what already exists.
            Fill();
            foreach (var go in made)
            {
                // The script named like the object. Where no type has that name, the lookup asks
                // for Transform, which the as cast turns into null.
                var own = go.GetComponent(Scripts.FirstOrDefault(t => t.Name == go.name) ?? typeof(Transform)) as MonoBehaviour;
                if (go.GetComponent<Button>() is Button button) button.onClick = () => go.SendMessage("OnClick");
                if (go.GetComponent<Toggle>() is Toggle toggle)
                {
                    toggle.onValueChanged = () => go.SendMessage("OnValueChange");
                    toggle.onSelect = () => go.SendMessage("OnSelect");
                }
                // Only objects with a script of their own name get input events. The update method
                // is found by name, so such a script needs a public method starting with Update
                // other than Update itself, or First throws.
                if (go.GetComponent<InputField>() is InputField field && own != null)
                {
                    string update = own.GetType().GetMethods().First(m => m.Name.StartsWith("Update") && m.Name != "Update").Name;
                    field.onValueChanged = () => Engine.Call(own, update);
                    field.onSelect = () => Engine.Call(own, "OnSelect");
                    field.onDeselect = () => Engine.Call(own, "OnDeselect");
                }
                if (go.GetComponent<Canvas>() is Canvas canvas) canvas.enabled = !Hidden.Contains(go.name);
                // The loading bar starts empty.
                if (go.GetComponent<Image>() is Image image && go.name == "Image_BarLoading_Fill") image.fillAmount = 0;
            }
        }

        static void Fill()
        {
            // The snapshot is needed because Resolve can call Ensure, which adds to made while
            // this loop runs. Objects created during this pass are not in the snapshot, which the
            // second Fill in Build covers.
            foreach (var script in made.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
                foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => typeof(Object).IsAssignableFrom(f.FieldType)))
                {
                    var value = Resolve(script, field);
                    // A null from Resolve leaves the field as it was, so values set elsewhere
                    // survive.
                    if (value != null) field.SetValue(script, value);
                }
        }

        static Object Resolve(MonoBehaviour script, FieldInfo field)
        {
            var type = field.FieldType;
            // A field ending in _Script takes the component of its type from the script's own
            // object, or else from the object named like the type; Canvas_Signup_Script, for
            // instance, falls back to the object Canvas_Signup. ByHand is not consulted for these
            // fields.
            if (field.Name.EndsWith("_Script")) return script.GetComponent(type) ?? GameObject.Find(type.Name)?.GetComponent(type);
            if (!ByHand.TryGetValue(script.GetType().Name + "." + field.Name, out string target))
            {
                // A field with no ByHand entry and no _GO suffix gets null, and Fill leaves it
                // unset.
                if (!field.Name.EndsWith("_GO") || field.Name == "Text_StatusMessage_GO") return null; // set at run time
                // The target is the field name without _GO: Text_Message_CanvasDialogBoxOK_GO
                // names Text_Message_CanvasDialogBoxOK.
                target = field.Name.Substring(0, field.Name.Length - 3);
            }
            // Asset types come from the shared cache by name; FiefMap.cursorTexture, for instance,
            // gives a Texture2D named Texture_Cursor.
            if (type == typeof(Sprite) || type == typeof(Font) || type == typeof(Texture2D) || type == typeof(AudioClip)) return Asset(type, target);
            // A field named Button_GO, InputField_GO or Toggle_GO refers to the script's own
            // object, not to an object of that name.
            var go = target == "Button" || target == "InputField" || target == "Toggle" ? script.gameObject : Ensure(target);
            // A GameObject field gets the object itself. Any other type gets that component on the
            // object, added if missing, so a Text field makes its target carry a Text.
            return type == typeof(GameObject) ? go : Need(go, type);
        }

        static Object Asset(Type type, string name)
        {
            if (!assets.TryGetValue(name, out var asset))
            {
                asset = assets[name] = (Object)Activator.CreateInstance(type);
                asset.name = name;
                // Clips with Music in their name run 30 seconds; all others run half a second.
                if (asset is AudioClip clip) clip.length = name.Contains("Music") ? 30 : 0.5f;
            }
            return asset;
        }

        /// <summary>
        /// Adds the component only when the object lacks one, so repeated Fills do not stack
        /// duplicates.
        /// </summary>
        static Component Need(GameObject go, Type type) => go.GetComponent(type) ?? go.AddComponent(type);

        /// <summary>The object of that name, made where it is missing: under the canvas its name
        /// ends with ("Text_StatusMessage_CanvasLogin" under "Canvas_Login").</summary>
        static GameObject Ensure(string name)
        {
            // Objects made in this Build are checked first, then the scene. A found object is
            // returned as is and not added to made, so it is neither filled nor wired here.
            var go = made.FirstOrDefault(o => o.name == name) ?? GameObject.Find(name);
            if (go != null) return go;
            go = new GameObject(name);
            made.Add(go);
            // Parents is consulted first; otherwise a trailing _CanvasX or _Canvas_X picks
            // Canvas_X, so Button_Login_CanvasLogin goes under Canvas_Login.
            // Text_StatusMessage_CanvasDataDownload would give Canvas_DataDownload, which is why
            // Parents overrides it. Names starting with Canvas_ are never parented by the pattern.
            var match = Regex.Match(name, "_Canvas_?([A-Za-z]+)$");
            string parent = Parents.GetValueOrDefault(name) ?? (match.Success && !name.StartsWith("Canvas_") ? "Canvas_" + match.Groups[1].Value : null);
            if (parent != null)
            {
                // The parent is made through Ensure too, so it is placed under its own parent in
                // turn and added to made. A Canvas_ parent gets a Canvas, so Build's loop can show
                // or hide it.
                var above = Ensure(parent);
                Need(above, above.name.StartsWith("Canvas_") ? typeof(Canvas) : typeof(Transform));
                go.transform.SetParent(above.transform);
            }
            return go;
        }
    }
}
