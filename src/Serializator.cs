/*
 * Writes and reads game state as XML files with XmlSerializer in two parallel pairs: SaveXml and
 * DeXml handle WorldState, and SaveXmlObf and DeXmlObf handle WorldStateUnCrack. Each pair builds
 * its serializer with the same list of extra types, so a type added to one method of a pair must
 * be added to the other.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System;
using UnityEngine;

public static class Serializator
{

    public static 
    void SaveXml(WorldState state, string datapath)
    {
        // Extra types the serializer must know beyond the types WorldState declares directly.
        Type[] types = { typeof(Tower), typeof(ShopItemSaved), typeof(BoostSaved), typeof(BoostButtonSaved), typeof(SkillButtonSaved) };
        XmlSerializer serializer = new XmlSerializer(typeof(WorldState), types);
        try
        {
            // FileMode.Create overwrites an existing file, so each save replaces the previous one
            // entirely.
            using (FileStream stream = new FileStream(datapath, FileMode.Create))
            {
                serializer.Serialize(stream, state);
                stream.Close();
            }
        }
        catch (UnauthorizedAccessException e)
        {
            // Only access-denied failures are caught and logged; other IO or serialization errors
            // reach the caller.
            Debug.LogException(e);
        }
    }

    public static
    WorldState DeXml(string datapath)
    {
        Type[] types = { typeof(Tower), typeof(ShopItemSaved), typeof(BoostSaved), typeof(BoostButtonSaved), typeof(SkillButtonSaved) };
        XmlSerializer serializer = new XmlSerializer(typeof(WorldState), types);
        using FileStream stream = new FileStream(datapath, FileMode.Open);
        // The FileMode.Open stream above throws FileNotFoundException when the file is missing.
        XmlTextReader reader = new XmlTextReader(stream);
        // A null resolver stops the reader from fetching external DTDs or entities the file refers
        // to.
        reader.XmlResolver = null;
        WorldState returned = serializer.Deserialize(reader) as WorldState;
        stream.Close();
        return returned;
    }

    //new Uncrack
    public static 
    void SaveXmlObf(WorldStateUnCrack state, string datapath)
    {
        // Same arrangement as SaveXml but with the UnCrack types and no try/catch, so access
        // errors reach the caller.
        Type[] types = { typeof(TowerObf), typeof(ShopItemSavedObf), typeof(BoostButtonSavedObf), typeof(SkillButtonSavedObf) };
        XmlSerializer serializer = new XmlSerializer(typeof(WorldStateUnCrack), types);
        using (FileStream stream = new FileStream(datapath, FileMode.Create))
        {
            serializer.Serialize(stream, state);
            stream.Close();
        }
    }

    public static
    WorldStateUnCrack DeXmlObf(string datapath)
    {
        Type[] types = { typeof(TowerObf), typeof(ShopItemSavedObf), typeof(BoostButtonSavedObf), typeof(SkillButtonSavedObf) };
        XmlSerializer serializer = new XmlSerializer(typeof(WorldStateUnCrack), types);
        using FileStream stream = new FileStream(datapath, FileMode.Open);
        XmlTextReader reader = new XmlTextReader(stream);
        reader.XmlResolver = null;
        WorldStateUnCrack returned = serializer.Deserialize(reader) as WorldStateUnCrack;
        stream.Close();
        return returned;
    }
}
