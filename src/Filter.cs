/*
 * Matches range names of the form "HERO-V1-V2 SPOT", meaning dash-joined positions, then a space
 * and a spot type. CheckAgainst applies the hero, villain, spot and relative-position conditions
 * in turn, and IsValid asks whether any range in a list passes. SwapFilter exchanges the hero with
 * one villain using MainForm.positionsOrder, while the relative-position test uses
 * MainForm.relativePositionsOrder. GetDuplicate gives the copy its own villain list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Preflop_Mage {
    public class Filter {
        public string hero = "";
        public List<string> villains = new List<string>();
        public string spot = "";
        public string relativePosition = "";
        public bool exact = false;

        public Filter() { }

        /// <summary>
        /// Returns true at the first passing name; an empty list gives false.
        /// </summary>
        public bool IsValid(List<RangeData> data) {
            foreach (var range in data) {
                if (CheckAgainst(range.name)) {
                    return true;
                }
            }

            return false;
        }

        public bool CheckAgainst(string name, bool allowEmpty = false) {
            // Without allowEmpty, a filter with no hero, villains or spot rejects every name, even
            // when relativePosition or exact is set.
            if (!allowEmpty && hero == "" && villains.Count == 0 && spot == "") {
                return false;
            }

            string[] spotData = name.Split(' ');
            string[] positions = spotData[0].Split('-');
            // A name without a space makes spotData[1] throw.
            string spotType = spotData[1];
            string heroP = positions.First();
            var villainsP = positions.Skip(1).ToList();

            if (hero != "" && hero != heroP) {
                return false;
            }

            if (villains.Count > 0) {
                // Exact matching needs the same villains in the same order; filter [BB] rejects
                // "CO-BTN-BB" because that name has two villains.
                if (exact) {
                    if (villains.Count != villainsP.Count) {
                        return false;
                    }

                    for (int i = 0; i < villains.Count; i++) {
                        if (villains[i] != villainsP[i]) {
                            return false;
                        }
                    }
                }
                
                // Loose matching needs at least as many villains and the same last villain only;
                // filter [BB] passes "CO-BTN-BB" but not "CO-BB-BTN".
                if (!exact) {
                    if (villainsP.Count < villains.Count) {
                        return false;
                    }

                    if (villains.Last() != villainsP.Last()) {
                        return false;
                    }
                }
            }

            if (spot != "" && spot != spotType) {
                return false;
            }

            // IP rejects the range when the hero's index in relativePositionsOrder is greater than
            // the last villain's, and OOP rejects it when the index is smaller; a range with no
            // villain has no relative position and is kept.
            if (villainsP.Count > 0 && (relativePosition == "IP" && MainForm.relativePositionsOrder.IndexOf(heroP) > 
                MainForm.relativePositionsOrder.IndexOf(villainsP.Last()) || relativePosition == "OOP" &&
                MainForm.relativePositionsOrder.IndexOf(heroP) < MainForm.relativePositionsOrder.IndexOf(villainsP.Last()))) {
                return false;
            }

            return true;
        }

        public void SwapFilter() {
            // If the hero comes later in positionsOrder than every villain, the earliest villain
            // becomes hero; otherwise the latest does, and the old hero takes that villain's slot.
            if (hero != "" && villains.Count > 0) {
                string prevHero = hero;
                var indices = villains
                    .Select(p => MainForm.positionsOrder.IndexOf(p));
                string headVillain = MainForm.positionsOrder.IndexOf(prevHero) > indices.Max() ? villains
                    .Find(p => MainForm.positionsOrder.IndexOf(p) == indices.Min()) 
                    : villains.Find(p => MainForm.positionsOrder.IndexOf(p) == indices.Max());
                int headIndex = villains.IndexOf(headVillain);

                hero = headVillain;
                villains[headIndex] = prevHero;
            }
        }

        public void Clear() {
            hero = "";
            villains.Clear();
            spot = "";
            relativePosition = "";
            exact = false;
        }

        public Filter GetDuplicate() {
            var newFilter = new Filter() { hero = hero, spot = spot, 
                relativePosition = relativePosition, exact = exact };
            var list = new List<string>();

            foreach (var villain in villains) {
                list.Add(villain);
            }
            
            newFilter.villains = list;
            return newFilter;
        }
    }
}
