/*
 * A ScriptableObject asset holding a named, serialized array of Collection entries, with lookups
 * over that array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectionList : ScriptableObject, IEnumerable
{
    [SerializeField]
    private string m_nameID = null;
    [SerializeField]
    private Collection[] m_collections = null;

    public string NameID
    {
        get { return m_nameID; }
    }

    public Collection[] Collections
    {
        get { return m_collections; }
    }

    #region IEnumerable implementation
    public IEnumerator GetEnumerator ()
    {
        return m_collections.GetEnumerator();
    }
    #endregion

    /// <summary>
    /// Filters lazily: each entry is tested only when the result is enumerated.
    /// </summary>
    public IEnumerable<Collection> QueryCollections(System.Func<Collection, bool> predicat)
    {
         for (int i = 0; i < m_collections.Length; i++)
        {
            if (predicat(m_collections[i]))
                yield return m_collections[i];
        }
    }
    
    public Collection QueryCollectionByID(string collectionID)
    {
        // Returns the first entry whose NameID equals the given ID, or null if none does.
        return System.Array.Find<Collection>(m_collections, item => item.NameID.Equals(collectionID));
    }

    public Collection QueryCollectionByID(string collectionID, LicensedTeamAsset team)
    {
        return System.Array.Find<Collection>(QueryCollectionsByTeam(team), item => item.NameID.Equals(collectionID));
    }

    public Collection[] QueryCollectionsByTeam(LicensedTeamAsset team)
    {
        // Entries with no team are shared by every team, so they are returned along with the
        // entries for the given team.
        return System.Array.FindAll<Collection>(m_collections, item => item.LicensedTeam == null || item.LicensedTeam == team);
    }

    public bool QueryViewStatus()
    {
        // We check if there is any collection to view
        return System.Array.Find<Collection>(m_collections, item=> UserProfile.GetInt(item.UserProfileKey, -1 ) == 0) != null;
    }
}
