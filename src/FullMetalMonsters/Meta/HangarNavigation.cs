/*
 * Works out which tutorial button the player should press next to reach a target screen or element
 * in the hangar UI. UpdateMap must run before Find: it scans the UI hierarchy for tutorial
 * elements and builds, for each source screen, the moves their navigation entries describe. Find
 * parses an address of the form screen=X or screen=X:element=Y. If the player is already on screen
 * X, it returns the element whose navigation points at Y. Otherwise it searches a path over the
 * screen graph and returns the button of the first move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.View;
using UnityEngine;

namespace FullMetalMonsters.Meta
{
    public class HangarNavigation
    {
        /// <summary>
        /// Matches screen=X with an optional :element=Y suffix; a string that does not match leaves
        /// the screen group empty, so Enum.Parse in GetScreen throws.
        /// </summary>
        private readonly Regex _screenRegex = new Regex(@"^screen=(?<screenId>\w*)(:element=(?<elementId>[A-Za-z0-9_\-]*))?$");

        /// <summary>
        /// One edge of the screen graph: pressing Button on the Source screen leads toward the
        /// Target address.
        /// </summary>
        private class MoveDescription
        {
            public readonly string Source, Target;
            public readonly TutorialElement Button;

            public MoveDescription(PredefinedConstants.ScreenId source, TutorialElement button, string target)
            {
                // Source is kept in address form so the path search can compare it with Target
                // strings and the start node.
                Source = $"screen={source}";
                Button = button;
                Target = target;
            }
        }

        /// <summary>
        /// The constructor adds every enum value as a key, so lookups never miss a key; UpdateMap
        /// refills the lists.
        /// </summary>
        private readonly Dictionary<PredefinedConstants.ScreenId, List<MoveDescription>> _screensMap;
        /// <summary>
        /// Null until UpdateMap runs.
        /// </summary>
        private TutorialElement[] _elements;

        public TutorialElement Find(MetaUIViewModel view, PredefinedConstants.ScreenId screen, string element)
        {
            // Builds the same address format the regex parses, leaving out the element part when
            // element is null.
            return Find(view, $"screen={screen}" + (element != null ? $":element={element}" : string.Empty));
        }

        private PredefinedConstants.ScreenId GetScreen(string s, out string element)
        {
            var match = _screenRegex.Match(s);
            // Empty string when the address has no element part.
            element = match.Groups["elementId"].Value;
            return (PredefinedConstants.ScreenId) Enum.Parse(typeof(PredefinedConstants.ScreenId),
                match.Groups["screenId"].Value);
        }

        public TutorialElement Find(MetaUIViewModel view, string target)
        {
            var currentScreen = view.CurrentScreen.ScreenId;
            var targetScreen = GetScreen(target, out var elementId);
            if (targetScreen == currentScreen)
            {
                // Already on the target screen with no element to reach, so there is no button to
                // press.
                if (string.IsNullOrEmpty(elementId)) return null;
                else
                    return _elements.First(element =>
                     element.Navigation.Any(u => u.TargetScreen == targetScreen && u.TargetInfo == elementId));
            }
            // Nodes are address strings; a node's neighbours are the moves whose source is the
            // screen parsed from it, so its element part is ignored when expanding.
            var path = Utils.FindPathAStar($"screen={currentScreen}", target, screen =>
            {
                var screenId = GetScreen(screen, out var element);
                return _screensMap[screenId];
            }, description => description.Source, description => description.Target);

            // No path was found, so there is no button to return.
            if (path.Count == 0)
            {
                return null;
            }

            // Only the first move is returned, which is the button to press on the current screen.
            return path[0].Button;
        }

        public bool IsVisible(GameObject go)
        {
            // Needs the object to be active in the hierarchy; when it sits under a screen UI, that
            // screen must also report visible, and otherwise an active object counts as visible.
            return go.activeInHierarchy && (go.GetComponentInParent<IScreenUi>()?.IsVisible ?? true);
        }

        public HangarNavigation()
        {
            _screensMap = new Dictionary<PredefinedConstants.ScreenId, List<MoveDescription>>();
            foreach (PredefinedConstants.ScreenId screen in Enum.GetValues(typeof(PredefinedConstants.ScreenId)))
            {
                _screensMap.Add(screen, new List<MoveDescription>());
            }
        }

        public void UpdateMap(Transform rootTransform)
        {
            // Lists are cleared rather than the dictionary rebuilt, so every enum key stays
            // present.
            foreach (var l in _screensMap.Values)
            {
                l.Clear();
            }

            // Passing true includes inactive objects, so buttons on hidden screens still become
            // graph edges.
            _elements = rootTransform.GetComponentsInChildren<TutorialElement>(true);
            foreach (var element in _elements)
            {
                foreach (var navigation in element.Navigation)
                {
                    // One move per navigation entry, so an element with several entries adds
                    // several edges.
                    _screensMap[navigation.SourceScreen].Add(
                        new MoveDescription(navigation.SourceScreen, element, navigation.Address));
                }
            }
        }
    }
}
