/*
 * Scene singleton that maps currency types to icon assets from a serialized list; Awake registers
 * this object as the singleton, after which GetSO looks icons up by currency.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

public class CurrencyIconsLoader : SingleSceneSingleton<CurrencyIconsLoader>
{
    [Serializable]
    public class CurrencySOContainer
    {
        public BPCurrencyType type;
        public CurrencyIconsSO so;
    }

    [SerializeField]
    private List<CurrencySOContainer> scriptableObjects = new List<CurrencySOContainer>();

    protected override void Awake()
    {
        SetInstance(this);
    }

    /// <summary>
    /// Linear scan returning the first matching entry, so a duplicated type resolves to its
    /// earliest entry and an unlisted type yields null.
    /// </summary>
    public CurrencyIconsSO GetSO(BPCurrencyType type)
    {
        for (int i = 0; i < scriptableObjects.Count; i++)
        {
            if (scriptableObjects[i].type == type)
            {
                return scriptableObjects[i].so;
            }
        }

        return null;
    }
}
