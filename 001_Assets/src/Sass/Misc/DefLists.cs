/*
 * Reads and writes damage defs as JSON entries, one entry per DamageDef. Load gives JSONFile two
 * callbacks: OnReadJSONFile, which clears the list through Reset, and OnJSONObject, which builds a
 * DamageDef from one entry and appends it to m_defs. Save turns each def back into an entry that
 * uses the same keys, so every key read in OnJSONObject has a matching AddField in Save.
 */
using UnityEngine;

// ------------------------------------------------------------
// DamageDefList
// ------------------------------------------------------------
public class DamageDefList : DefList
{
    public DamageDefList() { }
    public DamageDefList(string filename) : base(filename) { }

    private void OnReadJSONFile()
    {
        Reset();
    }

    private void OnJSONObject(JSONObject jsonObj)
    {
        DamageDef newDef = new DamageDef();
        // The id is stored in the file as a string (Save writes ID.ToString()) and is parsed back
        // here. A missing key passes string.Empty to the parser.
        newDef.ID = StringUtils.StringToInteger(JSONUtil.GetString(jsonObj, "id", string.Empty));
        newDef.Name = JSONUtil.GetString(jsonObj, "name", string.Empty);
        newDef.Description = JSONUtil.GetString(jsonObj, "description", string.Empty);
        // Enum fields are stored as integers and cast back with no range check. A number that
        // matches no member still loads as that raw value.
        newDef.Damagetype = (DamageType)JSONUtil.GetInt(jsonObj, "damagetype");
        newDef.InstaKill = JSONUtil.GetBool(jsonObj, "instakill");
        newDef.Ragdoll = JSONUtil.GetBool(jsonObj, "ragdoll");
        // This is loaded after InstaKill, but the order does not matter because the setter stores
        // the raw value either way.
        newDef.InitialDamage = JSONUtil.GetFloat(jsonObj, "initialdamage");
        newDef.DamagePerSecond = JSONUtil.GetFloat(jsonObj, "damagepersecond");
        newDef.CameraMode = (CameraDeathMode)JSONUtil.GetInt(jsonObj, "cameramode");
        newDef.CameraEffect = (CameraDeathEffect)JSONUtil.GetInt(jsonObj, "cameraeffect");
        newDef.ReactionType = (DeathReactionType)JSONUtil.GetInt(jsonObj, "reactiontype");

        newDef.ExemptionDangling = JSONUtil.GetBool(jsonObj, "exemptiondangling");
        newDef.ExemptionLedgePullup = JSONUtil.GetBool(jsonObj, "exemptionledgepullup");
        newDef.ExemptionWindCover = JSONUtil.GetBool(jsonObj, "exemptionwindcover");
        newDef.ExemptionTreading = JSONUtil.GetBool(jsonObj, "exemptiontreading");
        newDef.ExemptionSwimming = JSONUtil.GetBool(jsonObj, "exemptionswimming");
        newDef.ExemptionSubmerged = JSONUtil.GetBool(jsonObj, "exemptionsubmerged");

        newDef.RagdollForceRef = (DamageDef.RagdollForceReference)JSONUtil.GetInt(jsonObj, "ragdollforceref");
        newDef.RagdollForce = JSONUtil.GetFloat(jsonObj, "ragdollforce");

        // Defs are appended in file order. Nothing here checks for a duplicate id or name.
        m_defs.Add(newDef);
    }

    public override bool Load(string filename)
    {
        JSONFile jsonFile = new JSONFile();

        return jsonFile.Load(FilePaths.DamageDefsFilename, OnReadJSONFile, OnJSONObject);
    }

    public override bool Save(string filename)
    {
        JSONFile jsonFile = new JSONFile();
        foreach (DamageDef def in m_defs)
        {
            JSONObject jsonObject = jsonFile.CreateEntry();
            jsonObject.AddField("id", def.ID.ToString());
            jsonObject.AddField("name", def.Name);
            jsonObject.AddField("description", def.Description);
            jsonObject.AddField("damagetype", (int)def.Damagetype);
            jsonObject.AddField("instakill", def.InstaKill);
            jsonObject.AddField("ragdoll", def.Ragdoll);
            // This goes through the getter, so an insta-kill def is written with MAX_DAMAGE rather
            // than its stored amount. For example, InstaKill true with 25 stored saves 100, and
            // after a reload the def stores 100.
            jsonObject.AddField("initialdamage", def.InitialDamage);
            jsonObject.AddField("damagepersecond", def.DamagePerSecond);
            jsonObject.AddField("cameramode", (int)def.CameraMode);
            jsonObject.AddField("cameraeffect", (int)def.CameraEffect);
            jsonObject.AddField("reactiontype", (int)def.ReactionType);
            jsonObject.AddField("exemptiondangling", def.ExemptionDangling);
            jsonObject.AddField("exemptionledgepullup", def.ExemptionLedgePullup);
            jsonObject.AddField("exemptionwindcover", def.ExemptionWindCover);
            jsonObject.AddField("exemptiontreading", def.ExemptionTreading);
            jsonObject.AddField("exemptionswimming", def.ExemptionSwimming);
            jsonObject.AddField("exemptionsubmerged", def.ExemptionSubmerged);
            jsonObject.AddField("ragdollforceref", (int)def.RagdollForceRef);
            jsonObject.AddField("ragdollforce", def.RagdollForce);
        }

        // Returns JSONFile's result, so a failed write reports false to the caller.
        return jsonFile.Save(FilePaths.DamageDefsFilename);
    }
}
