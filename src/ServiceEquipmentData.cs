/*
 * Builds a read-only equipment record from a service JSON object, passing zero, false or an empty
 * string as the fallback for each scalar key. The parameterless constructor and Create let the
 * base ServiceData work as a factory, where an empty instance produces filled ones from JSON.
 * HasTrait and GetSkillBonus then read the parsed values.
 */
using UnityEngine;
using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant.Data;

public class ServiceEquipmentData : ServiceData
{
    public const int TYPE_UNIT_EQUIPMENT = 1;
    public const int TYPE_COMMANDER_EQUIPMENT = 2;

    public readonly int EquipmentID;
    public readonly int Rarity;
    public readonly int Type;
    public readonly string Name;
    public readonly string Desc;
    public readonly string Image;
    public readonly string WebImage;

    public readonly int NumOwned;
    public readonly int NumAvailable;
    public readonly bool CanResearch;
    public readonly bool IsConsumable;

    public readonly int Trait;
    public readonly List<int> EquipmentReq;

    //Bonuses
    public readonly int AttackBonus;
    public readonly int DefenseBonus;
    public readonly List<CardSkill> SkillBonus;

    public ServiceEquipmentData( JSONObject json )
    {
        // The fields are readonly, so this constructor is the only place they can be assigned.
        json.FieldValue( "id", out EquipmentID, 0 );
        json.FieldValue( "rarity", out Rarity, 0 );
        json.FieldValue ("type", out Type, 0);
        json.FieldValue( "name", out Name, string.Empty );
        json.FieldValue( "desc", out Desc, string.Empty );
        json.FieldValue( "picture", out Image, string.Empty );
        json.FieldValue( "web_picture", out WebImage, string.Empty );

        json.FieldValue( "num_owned", out NumOwned, 0 );
        json.FieldValue( "num_available", out NumAvailable, 0 );
        json.FieldValue( "can_research", out CanResearch, false );
        json.FieldValue( "consumable", out IsConsumable, false );

        json.FieldValue( "apply_trait", out Trait, 0 );
        // The lists are passed by ref rather than out, so they stay null if the call does not
        // assign them; GetSkillBonus guards against that.
        json.FieldValue( "equipment_req", ref EquipmentReq );

        json.FieldValue( "attack", out AttackBonus, 0 );
        // The JSON key "health" fills DefenseBonus.
        json.FieldValue( "health", out DefenseBonus, 0 );
        json.FieldValue<CardSkill>( "skill", ref SkillBonus );
    }
    public ServiceEquipmentData() : base()
    {
    }
    public override ServiceData Create( JSONObject json )
    {
        return new ServiceEquipmentData(json);
    }

    public bool HasTrait
    {
        // Any positive trait id counts; zero, which is also the fallback, or a negative value
        // means no trait.
        get { return Trait > 0; }
    }

    /// <summary>
    /// Returns X of the first skill whose SkillID equals skill_id, or 0 when the list is null,
    /// empty or has no match; for example, skills [a:5, a:9] give 5 for "a".
    /// </summary>
    public int GetSkillBonus(string skill_id)
    {
        if (SkillBonus != null)
        {
            foreach ( CardSkill cs in SkillBonus )
            {
                if ( cs.SkillID == skill_id )
                    return cs.X;
            }
        }

        return 0;
    }
}
