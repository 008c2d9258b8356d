/*
 * Keeps a list of I2 Localization term entries in a Resources asset, reached through a lazily
 * loaded static Instance. While the asset cannot be found, Instance stays null and the load is
 * retried on each access.
 */
using UnityEngine;
using System.Collections.Generic;

using I2.Loc;

namespace RG.I2.Extensions
{
    public class AlternateLocalizationData : ScriptableObject
    {

        public List<TermData> alternateLocalizations;


        private static AlternateLocalizationData instance;
        public static AlternateLocalizationData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<AlternateLocalizationData>("27_AlternateLocData/(AlternateLocalizationData)");
                }

                return instance;
            }
        }

    }
}
