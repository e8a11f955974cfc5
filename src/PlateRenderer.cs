/*
 * Renders licence-plate text through a dedicated camera, only on request. changeText updates the
 * plate and country label, turns the EU badge on for country codes in euMembers, and renders once.
 */
using System.Collections.Generic;

using UnityEngine;

public class PlateRenderer : MonoBehaviour
{
    public Camera plateCamera;
    public GameObject euGO;
    public TextMesh textMesh;
    public TextMesh countryTextMesh;
    public List<string> euMembers;
    
    private static PlateRenderer _instance;
    public static PlateRenderer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<PlateRenderer>();
            }
            return _instance;
        }
    }
    
    public bool isEUMember () {
        return euMembers.Contains(OnlineSettings.instance.settings.countryCode);
    }
    
    public void changeText (string text) {
        euGO.SetActive(isEUMember());
        textMesh.text = text;
        countryTextMesh.text = OnlineSettings.instance.settings.countryCode;
        plateCamera.Render();
    }
    
    /// <summary>
    /// Turns the camera off after each render, so it draws only when changeText calls Render.
    /// </summary>
    void OnPostRender () {
        plateCamera.enabled = false;
    }
}
