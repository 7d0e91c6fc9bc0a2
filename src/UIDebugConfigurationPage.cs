/*
 * Debug configuration page whose button and dropdown handlers, for servers, bundle paths, caches,
 * player prefs, default configurations and timestamps, all have empty bodies; calling any of them
 * changes nothing.
 */
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds on UIDebugObject; the public handlers can be bound to UI events, while the private
/// dropdown handlers are named like the others but are not public.
/// </summary>
public class UIDebugConfigurationPage : UIDebugObject
{
    public void Signal_OnBackClick()
    {
    }

    private void Signal_ServersDropDownChanged(int newValue)
    {
    }

    private void Signal_ServersDropDownOpened(bool isOpen)
    {
    }

    private void Signal_LatestDropDownChanged(int newValue)
    {
    }

    private void Signal_LatestDropDownOpened(bool isOpen)
    {
    }

    private void Signal_ConfigurationUrlsDropDownChanged(int newValue)
    {
    }

    private void Signal_ConfigurationUrlsDropDownOpened(bool isOpen)
    {
    }

    private void Signal_BundlePathDropDownChanged(int newValue)
    {
    }

    private void Signal_BundlePathDropDownOpened(bool isOpen)
    {
    }

    private void Signal_BundlePostfixDropDownChanged(int newValue)
    {
    }

    private void Signal_BundlePostfixDropDownOpened(bool isOpen)
    {
    }

    public void Signal_OnCustomInputSaveClick()
    {
    }

    public void Signal_OnCustomInputCancelClick()
    {
    }

    public void Signal_ClearBundleCache()
    {
    }

    public void Signal_ClearPlayerPrefs()
    {
    }

    public void Signal_OnDefaultConfigDevClick()
    {
    }

    public void Signal_OnDefaultConfigLiveClick()
    {
    }

    public void Signal_OnDefaultConfigLiveNoCdnClick()
    {
    }

    public void Signal_OnTimestampClick()

    {
    }

    public void Signal_OnSaveTimestampClick()
    {
    }

    public void Signal_OnUseDeviceDateTimeClick()
    {
    }
}
