/*
 * Draws a clickable label for each data object above every scene object that owns game data, while
 * the HUD is visible. Reset sets visibility and a filter, which is either all types or one type
 * plus its subclasses, and DisplayConsoleMessage reports that state. OnGUI scans all GameObjects
 * and fills two static lists from each object's IGameDataOwner components. It then calls
 * DisplayGameData, which reads those same lists, so DisplayGameData depends on OnGUI having filled
 * them for that object just before.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.GameData;
using UnityEngine;

public static class GameDataHUD
{
    /// <summary>
    /// Only Reset sets this and it starts false, so OnGUI draws nothing until Reset has run.
    /// </summary>
    public static bool IsVisible
    {
        get;
        private set;
    }
    
    /// <summary>
    /// The first call also applies the one-time style settings, so visible labels always use the
    /// tweaked style.
    /// </summary>
    public static void Reset(bool visible, bool showAllGameDataTypes, Type gameDataType)
    {
        if (!s_isInitialized)
        {
            Initialize();
        }
        
        IsVisible = visible;
        s_showAllGameDataTypes = showAllGameDataTypes;
        s_gameDataType = gameDataType;
    }
    
    /// <summary>
    /// Mutates the shared button style once: no wrapping, a 10-point font and 1 pixel of vertical
    /// padding keep labels single-line and compact.
    /// </summary>
    private static void Initialize()
    {
        guiStyle.wordWrap = false;
        guiStyle.padding = new RectOffset(0, 0, 1, 1);
        guiStyle.fontSize = 10;
        
        s_isInitialized = true;
    }
    
    /// <summary>
    /// A false success means the caller could not resolve a type name; true reports the state last
    /// set by Reset.
    /// </summary>
    public static void DisplayConsoleMessage(bool success)
    {
        if (success)
        {
            if (IsVisible)
            {
                Game.Console.AddMessage("Game Data HUD is now ON.");
                if (s_showAllGameDataTypes)
                {
                    Game.Console.AddMessage("Showing all game data types.");
                }
                else if (s_gameDataType == null)
                {
                    Game.Console.AddMessage("Error: no game data type specified");
                }
                else
                {
                    // Type.ToString gives the namespace-qualified name; keeping only the text
                    // after the last dot turns "Game.GameData.ItemData" into "ItemData".
                    string gameDataType = s_gameDataType.ToString();
                    int lastSeparatorIndex = gameDataType.LastIndexOf('.');
                    if (lastSeparatorIndex != -1)
                    {
                        gameDataType = gameDataType.Substring(lastSeparatorIndex + 1);
                    }
                    Game.Console.AddMessage("Showing all " + gameDataType);
                }
            }
            else
            {
                Game.Console.AddMessage("Game Data HUD is now OFF.");
            }
        }
        else
        {
            Game.Console.AddMessage("Game data type cannot be found. Specify \"None\", \"All\", or the name of a game data type.");
        }
    }
    
    public static void OnGUI()
    {
        if (!IsVisible) return;
        
        GameObject[] objects = UnityEngine.Object.FindObjectsOfType<GameObject>();
        for (int i = 0; i < objects.Length; i++)
        {
            // The lists are cleared for each object so they hold only that object's data when it
            // is drawn.
            s_gameDataOwners.Clear();
            objects[i].GetComponents<Onyx.IGameDataOwner>(s_gameDataOwners);
            if (s_gameDataOwners.Count == 0) continue;
            
            s_dataObjects.Clear();
            for (int j = 0; j < s_gameDataOwners.Count; j++)
            {
                s_gameDataOwners[j].GetDataObjects(s_dataObjects);
            }
            if (s_dataObjects.Count == 0) continue;
            
            DisplayGameData(objects[i]);
        }
    }

    private static void DisplayGameData(GameObject ownerObject)
    {
        Camera mainCamera = Onyx.OnyxMainCamera.MainCamera;
        
        Vector3 ownerScreenPosition;
        // NGUI-layer objects are projected with the UI camera at their exact position; others are
        // raised 2.5 world units so the label sits above them.
        if (ownerObject.layer == LayerUtility.FindLayerValue("NGUI"))
        {
            ownerScreenPosition = Game.UI.InGameUIManager.NGUICamera.WorldToScreenPoint(ownerObject.transform.position);
        }
        else
        {
            ownerScreenPosition = mainCamera.WorldToScreenPoint(ownerObject.transform.position + new Vector3(0.0f, 2.5f, 0.0f));
        }
        
        // if this is off camera, return without drawing anything
        if (
            ownerScreenPosition.x < -mainCamera.pixelWidth ||
            ownerScreenPosition.x > mainCamera.pixelWidth * 2 ||
            ownerScreenPosition.y < -mainCamera.pixelHeight ||
            ownerScreenPosition.y > mainCamera.pixelHeight * 2
            )
        {
            return;
        }
        // Screen points have their origin at the bottom left and GUI rects at the top left, so y
        // is flipped: with pixelHeight 1080, a screen y of 800 becomes 280.
        ownerScreenPosition.y = mainCamera.pixelHeight - ownerScreenPosition.y;
        
        for (int i = 0; i < s_dataObjects.Count; i++)
        {
            if (Onyx.DataObject.IsNullOrEmpty(s_dataObjects[i])) continue;
            
            // When not showing all types, a null s_gameDataType matches nothing. Subclasses of that type
            // also match.
            if (!s_showAllGameDataTypes &&
                (s_gameDataType == null || !s_gameDataType.IsAssignableFrom(s_dataObjects[i].GetType())))
            {
                continue;
            }
            
            Onyx.DataObjectType dataObjectType = Onyx.DataObject.GetDataType(s_dataObjects[i]);
            Guid dataObjectID = s_dataObjects[i].ID;
            
            GUIContent content;
            if (dataObjectType == Onyx.DataObjectType.GameData)
            {
                // The label trims the type name in steps, each cutting from the last match to the
                // end. For example, "Game.GameData.WeaponGameDataReference" becomes
                // "WeaponGameDataReference", then "WeaponGameData", then "WeaponGame", then
                // "Weapon".
                string labelText = s_dataObjects[i].GetType().ToString();
                int lastSeparatorIndex = labelText.LastIndexOf('.');
                if (lastSeparatorIndex != -1)
                {
                    labelText = labelText.Substring(lastSeparatorIndex + 1);
                }
                lastSeparatorIndex = labelText.LastIndexOf("Reference", StringComparison.Ordinal);
                if (lastSeparatorIndex != -1)
                {
                    labelText = labelText.Substring(0, lastSeparatorIndex);
                }
                lastSeparatorIndex = labelText.LastIndexOf("Data", StringComparison.Ordinal);
                if (lastSeparatorIndex != -1)
                {
                    labelText = labelText.Substring(0, lastSeparatorIndex);
                }
                lastSeparatorIndex = labelText.LastIndexOf("Game", StringComparison.Ordinal);
                if (lastSeparatorIndex != -1)
                {
                    labelText = labelText.Substring(0, lastSeparatorIndex);
                }
                content = new GUIContent(labelText + ": " + s_dataObjects[i].ToString());
            }
            else
            {
                content = new GUIContent(dataObjectType.ToString() + ": " + s_dataObjects[i].ToString());
            }
            
            // The size is measured once and used both to centre the button and to step down to the
            // next label.
            Vector2 size = guiStyle.CalcSize(content);
            if (DrawButton(content, ownerScreenPosition, size))
            {
                if (dataObjectType == Onyx.DataObjectType.GameData)
                {
                    // Game data is opened by the ID captured before drawing.
                    Game.GameDataGuiHelper.OpenInObsidianTools(dataObjectID);
                }
                else
                {
                    GameDataEntry entry = GameDataLookupEditor.GetEntry(dataObjectType, dataObjectID);
                }
            }
            // Labels stack downward: each one moves the next by its own height plus a 3 pixel gap.
            ownerScreenPosition.y += size.y + textSeparartion;
        }
    }
    
    private static bool DrawButton(GUIContent content, Vector2 position, Vector2 size)
    {
        // Shifts left by half the width so the button is centred on the owner; y stays as the top
        // edge.
        position.x -= size.x / 2.0f;
        return GUI.Button(new Rect(position, size), content, guiStyle);
    }
    
    private static bool s_showAllGameDataTypes = false;
    private static Type s_gameDataType = null;
    /// <summary>
    /// Scratch lists reused for every object and frame rather than allocated each time; OnGUI fills
    /// them and DisplayGameData reads them.
    /// </summary>
    private static List<Onyx.IGameDataOwner> s_gameDataOwners = new List<Onyx.IGameDataOwner>();
    private static List<OEIFormats.IDataObject> s_dataObjects = new List<OEIFormats.IDataObject>();
    private static GUIStyle guiStyle = new GUIStyle(GUI.skin.button);
    private static bool s_isInitialized = false;
    
    /// <summary>
    /// Vertical gap in pixels between stacked labels.
    /// </summary>
    private const float textSeparartion = 3.0f;
}
