// Host side of the UI stand-in: the "screen" (Texts whose content changed) and a person's click and submit through the EventSystem.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UIScreen
    {
        /// <summary>
        /// "path: text" for each active, enabled Text whose content differs from what the last call
        /// returned for it (a Text never returned counts when it holds something). Line breaks show as \n.
        /// </summary>
        public static List<string> TakeChangedTexts()
        {
            List<string> lines = new List<string>();
            foreach (Text t in Object.FindObjectsOfType<Text>())
            {
                if (!t.enabled || t.text == (t.m_Printed ?? ""))
                    continue;
                t.m_Printed = t.text;
                lines.Add(PathOf(t.transform) + ": " + t.text.Replace("\r", "").Replace("\n", "\\n"));
            }
            return lines;
        }

        /// <summary>
        /// Clicks the active object with this name or hierarchy path ("Canvas/Menu/Play", or its end) as a
        /// person's click does through the current EventSystem: the press selects the Selectable under it
        /// (or clears the selection), then IPointerClickHandler runs (a Button calls onClick if interactable).
        /// False when there is no enabled EventSystem or no such object.
        /// </summary>
        public static bool Click(string nameOrPath)
        {
            EventSystem es = EventSystem.current;
            if (es == null || !es.isActiveAndEnabled)
                return false;
            GameObject go = FindActive(nameOrPath);
            if (go == null)
                return false;
            PointerEventData data = new PointerEventData(es);

            // Press: a press elsewhere clears the selection; a Selectable under the pointer takes it.
            GameObject selectHandler = SelectHandlerOf(go);
            if (selectHandler != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, data);
            Selectable pressed = SelectableAbove(go);
            if (pressed != null && pressed.IsUsable())
                es.SetSelectedGameObject(pressed.gameObject, data);

            // Release over the same object: the click.
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            GameObject pointerPress = pressed != null ? pressed.gameObject : clickHandler;
            if (clickHandler != null && pointerPress == clickHandler)
                ExecuteEvents.Execute<IPointerClickHandler>(clickHandler, h => h.OnPointerClick(data));
            return true;
        }

        /// <summary>
        /// Sends submit to the current EventSystem's selected object (ISubmitHandler: a Button calls onClick
        /// if interactable), as the pad's or keyboard's submit does. False when nothing is selected.
        /// </summary>
        public static bool Submit()
        {
            EventSystem es = EventSystem.current;
            if (es == null || !es.isActiveAndEnabled || es.currentSelectedGameObject == null)
                return false;
            BaseEventData data = new BaseEventData(es);
            ExecuteEvents.Execute<ISubmitHandler>(es.currentSelectedGameObject, h => h.OnSubmit(data));
            return true;
        }

        /// <summary>The names from the root down to the object, joined by '/'.</summary>
        public static string PathOf(Transform t)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null; p = p.parent)
                path = p.name + "/" + path;
            return path;
        }

        // An exact path first, then a path ending in it, then the name; among equals, one with a click handler.
        static GameObject FindActive(string nameOrPath)
        {
            GameObject best = null;
            int bestScore = 0;
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                string path = PathOf(t);
                int score = path == nameOrPath ? 6 : path.EndsWith("/" + nameOrPath) ? 4 : t.name == nameOrPath ? 2 : 0;
                if (score == 0)
                    continue;
                if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(t.gameObject) != null)
                    score++;
                if (score > bestScore)
                {
                    best = t.gameObject;
                    bestScore = score;
                }
            }
            return best;
        }

        static GameObject SelectHandlerOf(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (SelectableOn(t.gameObject) != null || ExecuteEvents.Handlers<ISelectHandler>(t.gameObject).Count > 0)
                    return t.gameObject;
            return null;
        }

        static Selectable SelectableAbove(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                Selectable s = SelectableOn(t.gameObject);
                if (s != null)
                    return s;
            }
            return null;
        }

        static Selectable SelectableOn(GameObject go)
        {
            foreach (Selectable s in go.GetComponents<Selectable>())
                if (s.isActiveAndEnabled)
                    return s;
            return null;
        }
    }
}
