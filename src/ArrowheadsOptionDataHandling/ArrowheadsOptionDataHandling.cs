/*
 * Turns each graphics or controller setting into a dropdown. A getter builds a list of display
 * labels and, in a static list kept alongside it, the value each label stands for, so label i and
 * value i share an index. GetUsableDataFromSelection maps a chosen dropdown index back to its
 * value. GetSelectedIndexFromCurrentSetting maps a stored value to its index by a linear search.
 * Both read the static list, so the matching getter must have run first, and calling a getter
 * again rebuilds that list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArrowheadsOptionDataHandling
{
    public static class AntiAliasingOptions
    {
        /// <summary>
        /// Anti-aliasing sample counts in dropdown order; null until GetAAOptions runs.
        /// </summary>
        private static List<int> options;

        /// <summary>
        /// Index 1 gives the label "4x" and the value 4. The last, localized "none" entry maps to
        /// 0, which turns anti-aliasing off when written to QualitySettings.antiAliasing.
        /// </summary>
        public static List<string> GetAAOptions()
        {
            options = new List<int>();
            List<string> aaLevels = new List<string>();
            aaLevels.Add("8x");
            options.Add(8);
            aaLevels.Add("4x");
            options.Add(4);
            aaLevels.Add("2x");
            options.Add(2);
            aaLevels.Add(LocalizationDictionary.GetTextFromKey("none"));
            options.Add(0);
            return aaLevels;
        }

        public static int GetSelectedIndexFromCurrentSetting(int currentSetting)
        {
            for (int i = 0; i < options.Count; i++)
            {
                if(options[i] == currentSetting)
                {
                    return i;
                }
            }
            // A value that matches no entry logs an error and falls back to index 0, the first
            // entry (here 8x).
            Debug.LogError(currentSetting + "doesn't match available options");
            return 0;
        }

        public static int GetUsableDataFromSelection(int optionSelected)
        {
            if (options == null)
            {
                Debug.LogError("Options not initilaized correctly");
            }
            // The null check only logs. optionSelected must lie within 0..Count-1 of the list the
            // last GetAAOptions call built.
            return options[optionSelected];
        }
    }

    public static class ControllerDisplayOptions
    {
        /// <summary>
        /// Controller types in the same order as the labels built by GetControllerDisplayOptions.
        /// </summary>
        private static List<ControllerDisplayType> options;

        /// <summary>
        /// Labels are fixed text and are not localized; index 2 maps to
        /// ControllerDisplayType.Playstation4.
        /// </summary>
        public static List<string> GetControllerDisplayOptions()
        {
            options = new List<ControllerDisplayType>();
            List<string> cdTypes = new List<string>();
            cdTypes.Add("Xbox 360");
            options.Add(ControllerDisplayType.Xbox360);
            cdTypes.Add("Xbox One");
            options.Add(ControllerDisplayType.XboxOne);
            cdTypes.Add("Play Station 4");
            options.Add(ControllerDisplayType.Playstation4);
            return cdTypes;
        }

        public static int GetSelectedIndexFromCurrentSetting(ControllerDisplayType currentSetting)
        {
            for (int i = 0; i < options.Count; i++)
            {
                if (options[i] == currentSetting)
                {
                    return i;
                }
            }
            Debug.LogError(currentSetting + "doesn't match available options");
            return 0;
        }

        public static ControllerDisplayType GetUsableDataFromSelection(int optionSelected)
        {
            if (options == null)
            {
                Debug.LogError("Options not initilaized correctly");
            }
            return options[optionSelected];
        }
    }

    public static class ScreenResolutionOptions
    {
        /// <summary>
        /// Kept resolutions, in the same order as the returned labels. Each keeps the refresh rate
        /// of the entry that was chosen for its size.
        /// </summary>
        static List<Resolution> resolutions;

        /// <summary>
        /// Walks Screen.resolutions from last to first and keeps one entry per size, only where a
        /// size differs from the entry before it, so a size repeated at several refresh rates
        /// shows once.
        /// </summary>
        public static List<string> GetScreenResolutionOptions()
        {
            List<string> screenResolutionSettings = new List<string>();
            resolutions = new List<Resolution>();
            for (int i = Screen.resolutions.Length - 1; i >= 0; --i)
            {
                // i == 0 is checked first so that i - 1 is never read out of range. Only
                // neighbouring entries are compared. For 1280x720@60, 1920x1080@60, 1920x1080@144,
                // the walk skips the 144 Hz entry (same size as its neighbour), keeps the 60 Hz
                // one, then keeps 1280x720, so the labels come out in reverse list order.
                if (i == 0 || Screen.resolutions[i].width != Screen.resolutions[i - 1].width || Screen.resolutions[i].height != Screen.resolutions[i - 1].height)
                {
                    // Labels read "width x height " with a trailing space.
                    screenResolutionSettings.Add(Screen.resolutions[i].width + " x " + Screen.resolutions[i].height + " ");
                    resolutions.Add(Screen.resolutions[i]);
                }
            }
            return screenResolutionSettings;
        }

        public static int GetSelectedIndexFromCurrentSetting(Resolution currentSetting)
        {
            for (int i = 0; i < resolutions.Count; i++)
            {
                // Only width and height are compared. A stored resolution therefore matches its
                // size whatever refresh rate was kept for it.
                if(resolutions[i].width == currentSetting.width)
                {
                    if(currentSetting.height == resolutions[i].height)
                    {
                        return i;
                    }
                }
            }
            Debug.LogError(currentSetting + "doesn't match available options");
            return 0;
        }

        public static Resolution GetUsableDataFromSelection(int selectedOption)
        {
            if(resolutions == null)
            {
                Debug.LogError("Resolution Settings not initialized");
            }
            return resolutions[selectedOption];
        }
    }

    public static class ShadowQualityOptions
    {
        /// <summary>
        /// Shadow resolutions in dropdown order: High, Medium, Low.
        /// </summary>
        private static List<ShadowResolution> options;
        public static List<string> GetShadowQualityOptions()
        {
            options = new List<ShadowResolution>();
            List<string> shadowResolutions = new List<string>();
            shadowResolutions.Add(LocalizationDictionary.GetTextFromKey("high"));
            options.Add(ShadowResolution.High);
            shadowResolutions.Add(LocalizationDictionary.GetTextFromKey("medium"));
            options.Add(ShadowResolution.Medium);
            shadowResolutions.Add(LocalizationDictionary.GetTextFromKey("low"));
            options.Add(ShadowResolution.Low);
            return shadowResolutions;
        }

        public static int GetSelectedIndexFromCurrentSetting(ShadowResolution currentSetting)
        {
            for (int i = 0; i < options.Count; i++)
            {
                if(options[i] == currentSetting)
                {
                    return i;
                }
            }
            Debug.LogError(currentSetting + "doesn't match available options");
            return 0;
        }

        public static ShadowResolution GetUsableDataFromSelection(int optionSelected)
        {
            if (options == null)
            {
                Debug.LogError("Options not initilaized correctly");
            }
            return options[optionSelected];
        }
    }

    public static class TextureQualityOptions
    {
        /// <summary>
        /// Values go to QualitySettings.masterTextureLimit, where 0 keeps full-size textures and 1
        /// drops to half size.
        /// </summary>
        private static List<int> options;
        public static List<string> GetTextureQualityOptions()
        {
            options = new List<int>();
            List<string> textureQualityOptions = new List<string>();
            textureQualityOptions.Add(LocalizationDictionary.GetTextFromKey("fullResolution"));
            options.Add(0);
            textureQualityOptions.Add(LocalizationDictionary.GetTextFromKey("halfResolution"));
            options.Add(1);
            return textureQualityOptions;
        }

        public static int GetSelectedIndexFromCurrentSetting(int currentSetting)
        {
            for (int i = 0; i < options.Count; i++)
            {
                if(options[i] == currentSetting)
                {
                    return i;
                }
            }
            // A stored limit other than 0 or 1 logs an error and selects full resolution.
            Debug.LogError(currentSetting + "doesn't match available options");
            return 0;
        }

        public static int GetUsableDataFromSelection(int optionSelected)
        {
            if (options == null)
            {
                Debug.LogError("Options not initilaized correctly");
            }
            return options[optionSelected];
        }
    }
}
