/*
 * Offers static helpers: fixed platform answers (an empty bundle ID, no iOS debug build, English),
 * UTF-8 conversion between strings and byte arrays, and bulk enabling or disabling of components
 * on a GameObject and its children. The component helpers feed one another. The GameObject
 * overloads gather the components and hand the array to the Component[] overload. That overload
 * sets the enabled flag on each Behaviour, Renderer, UIWidget or Collider it finds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class KFFCSUtils : MonoBehaviour
{
    
    //******************************************
    //platform agnostic replacement methods for Unity/MonoDev methods we want to use, but which arent' implemented/work differently on different platforms
    //******************************************
    
    public static string GetBundleID()
    {   
        return string.Empty; 
    }

    public static bool IsiOSDebugBuild()
    {   
        return false; 
    }


    public static string GetLanguageCode()
    {
        // Always "en", whatever LORNETIALocalization reports as the current language.
        return "en";
    }
   
    
    //******************************************
    //Unity utility methods    
    //******************************************
   
	public static string UTF8ToString(byte[] bytes) 
    {
		// A default UTF8Encoding replaces invalid byte sequences with the replacement character
		// instead of throwing.
		UTF8Encoding enc = new UTF8Encoding();
		return enc.GetString(bytes);
	}
    
    public static byte[] StringToUTF8(string str)
    {
		UTF8Encoding enc = new UTF8Encoding();
		return enc.GetBytes(str);		
    }
    
    /// <summary>
    /// Collects components of the given types from obj and its children, but keeps only those that
    /// are a Behaviour or a Renderer, so asking for a type such as Collider yields nothing. A
    /// component matched by two listed types is added twice.
    /// </summary>
    public static Component[] GetComponentsOfType(GameObject obj, Type[] types)
    {
        List<Component> componentsFound = new List<Component>();
        
        if(types == null) //default is to find all behaviours
            types = new Type[] { typeof(Behaviour) };
        
        
        foreach(Type tp in types)
        {    
            Component[] objectComponents = obj.GetComponentsInChildren(tp);
            if(objectComponents != null)
            {
                foreach(Component comp in objectComponents)
                {
                    Behaviour behaviourComp = comp as Behaviour;
                    if(behaviourComp != null)
                        componentsFound.Add(behaviourComp);
                    
                    Renderer rendererComp = comp as Renderer;
                    if(rendererComp != null)
                        componentsFound.Add(rendererComp);
                }
            }
        }

        return componentsFound.ToArray();
    }
    
    public static void EnableAllComponents(GameObject obj, Type[] types, bool enable)
    {
        if(obj != null)
        {
            // GetComponentsOfType filters Colliders out, so unlike the two-argument overload this
            // one never toggles them.
            Component[] components = GetComponentsOfType(obj, types);
            EnableAllComponents(components, enable);
        }
    }

    public static void EnableAllComponents(GameObject obj, bool enable)
    {
        if(obj != null)
        {
            // Fetches every Component, leaving the array overload to decide which kinds have an
            // enabled flag to set.
            Component[] components = obj.GetComponentsInChildren<Component>();
            EnableAllComponents(components, enable);
        }
    }    
    
    public static void EnableAllComponents(Component[] components, bool enable)
    {
        if(components != null)
        {
            foreach(Component comp in components)
            {
                Behaviour behaviourComp = comp as Behaviour;
                if(behaviourComp != null)
                    behaviourComp.enabled = enable;
                
                Renderer rendererComp = comp as Renderer;
                if(rendererComp != null)
                    rendererComp.enabled = enable;
                
                //yes this is gross, lol
                UIWidget widgetComp = comp as UIWidget;
                if(widgetComp != null)
                    widgetComp.enabled = enable;
                
                Collider colliderComp = comp as Collider;
                if(colliderComp != null)
                    colliderComp.enabled = enable;
                    
            }
        }
    }
    
}
