/*
 * Tests for the army jobs of the game. Each test boots a new game through GameRun.Start, calls the
 * managers the way the screens do, and then uses GameRun.Until to run frames until the server's
 * reply has changed the state. Some checks run before Until, and those show local changes that
 * happen at once. Others push hand-made replies through APIResponse or
 * AbstractManagers.DispatchAPIResponse, so each rule is checked against known data. GiveScrap
 * presses the debug screen's button to fund the upgrade test.
 */
using System.Collections.Generic;
using System.Linq;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The army jobs: squads and repair, unit upgrade, salvage, fusion, equipment, traits. The seed's
/// squad 1 holds units 1-4; units 5 (a tier 2 Field Medic) and 6 (a tier 3 Gunship) are reserves.
/// </summary>
public class ArmyJobsTests
{
    /// <summary>
    /// Squad 1 holds units 1 to 4, so slot 5 is free and the reserve goes in without a swap, which
    /// brings the squad to five units.
    /// </summary>
    [Fact]
    public void SquadEditsActiveSquadAndRepairsReachTheServer()
    {
        GameRun.Start();
        DeckManager deck = Managers.Deck;

        // A reserve into an empty slot of squad 1 is sent at once; the reply's squad holds it.
        deck.AddCardToDeck(1, 5, 5);
        Assert.True(GameRun.Until(() => deck.GetDeckByID(1).cards.Any(c => c.UnitIndex == 5)));
        Assert.Equal(5, deck.getNumDeckCards(1));

        // Squad 2 becomes the active one.
        deck.SetActiveDeck(2);
        // The switch is seen both by DeckManager.CurrentDeckID and by Player.ActiveDeckID.
        Assert.True(GameRun.Until(() => deck.CurrentDeckID == 2));
        Assert.Equal(2, Managers.Player.ActiveDeckID);

        // A damaged squad refuses missions until repairs are rushed.
        deck.GetDeckByID(1).SquadDamage = 500;
        // With the repair clock starting now, no damage has healed yet, so needsRepairs stays true
        // until the rush.
        deck.GetDeckByID(1).RepairStartTime = AbstractManagers.GameTime.seconds;
        Assert.True(deck.needsRepairs());
        deck.rushRepairs(1);
        Assert.True(GameRun.Until(() => !deck.needsRepairs()));
    }

    /// <summary>
    /// Unit 5 is put in squad 2 and is its last unit, so removing it is refused.
    /// </summary>
    [Fact]
    public void SquadKeepsItsLastUnitAndSaysWhy()
    {
        GameRun.Start();
        DeckManager deck = Managers.Deck;
        deck.AddCardToDeck(2, 5, 1);
        Assert.True(GameRun.Until(() => deck.GetDeckByID(2).cards.Any(c => c.UnitIndex == 5)));

        // The refusal returns null. The unit stays in squad 2, and a dialog gives the reason.
        Assert.Null(deck.RemoveCardFromDeck(5));

        Assert.Equal(2, deck.getCard(5).DeckID);
        DialogPopup dialog = Managers.ScreenMgr.DialogPopup;
        Assert.True(dialog.gameObject.activeSelf);
        Assert.Equal("You must have at least one unit in your squad.", dialog.allyText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UnitUpgradeSpendsScrapAndTheRushLevelsTheUnit()
    {
        // The scrap starts at 1000 after GiveScrap and is 900 once the upgrade starts, so unit 5's
        // upgrade costs 100. The unit stays at level 1 until the rush.
        GameRun.Start();
        GiveScrap();
        Managers.Store.UpgradeCard(5);
        Assert.True(GameRun.Until(() => Managers.Card.isUpgrading()));
        Assert.Equal(5, Managers.Card.getUpgradingIndex());
        Assert.Equal(900, Managers.Player.SalvagePoints);
        Assert.Equal(1, Managers.Deck.getCard(5).Level);

        Managers.Card.rushUpgrading();
        Assert.True(GameRun.Until(() => Managers.Deck.getCard(5).Level == 2));
        Assert.False(Managers.Card.isUpgrading());
    }

    [Fact]
    public void SalvageAndBulkSalvageTurnReservesIntoScrap()
    {
        GameRun.Start();
        DeckManager deck = Managers.Deck;
        // The seed has no level 1 reserve of tier 1 and one of tier 2, which is unit 5.
        Assert.Equal(0, deck.BulkScrapT1Count);
        Assert.Equal(1, deck.BulkScrapT2Count);

        // The unit leaves the inventory before the reply arrives. The reply then raises the scrap
        // from 0 to 5.
        Managers.Store.SalvageCard(6);
        Assert.DoesNotContain(deck.Inventory, c => c.UnitIndex == 6);
        Assert.True(GameRun.Until(() => Managers.Player.SalvagePoints == 5));
        Assert.Null(deck.getCard(6));

        Managers.Store.BulkSalvage(2);
        // The bulk salvage of tier 2 adds 5 more scrap, for 10 in all, and takes unit 5. Squad
        // units 1 to 4 are the four that remain.
        Assert.True(GameRun.Until(() => Managers.Player.SalvagePoints == 10));
        Assert.Null(deck.getCard(5));
        Assert.Equal(0, deck.BulkScrapT2Count);
        Assert.Equal(4, deck.Inventory.Count);
    }

    [Fact]
    public void FusionTakesTheComponentsAndTheRushDeliversTheUnit()
    {
        GameRun.Start();
        // The fusion uses units 3 and 4 as components. Both are gone once ForgeItem is set to 1.
        Managers.Fusion.startFusion(1, new List<int> { 3, 4 }, 0);
        Assert.True(GameRun.Until(() => Managers.Player.taskData.ForgeItem == 1));
        Assert.Null(Managers.Deck.getCard(3));
        Assert.Null(Managers.Deck.getCard(4));

        Managers.Store.rushForging();
        // The rush delivers the fused result, so IsInInventory(8) becomes true and ForgeItem goes
        // back to 0.
        Assert.True(GameRun.Until(() => Managers.Deck.IsInInventory(8)));
        Assert.Equal(0, Managers.Player.taskData.ForgeItem);
    }

    [Fact]
    public void EquipmentGoesOnUnitsAndTheCommanderPod()
    {
        GameRun.Start();
        Assert.Equal("Body Armor", Managers.Equipment.getEquipmentName(3));
        Assert.True(Managers.Equipment.canEquipItem(5, 3));

        Managers.Equipment.equipItem(5, 3);
        Assert.True(GameRun.Until(() => Managers.Deck.getCard(5).EquipmentID == 3));
        // Equipping item 3 counts it as in use once.
        Assert.Equal(1, Managers.Inventory.getNumUsed(3));
        Managers.Equipment.unequipItem(5);
        Assert.True(GameRun.Until(() => Managers.Deck.getCard(5).EquipmentID == 0));

        Managers.Deck.SetCommanderEquipment(1);
        Assert.True(GameRun.Until(() => Managers.Deck.CurrentDeck.EquipmentID == 1));

        // Its thumbnail's sprite is in no collection, so the picture comes from the web.
        GameObject thumbnailObject = new GameObject("Thumbnail");
        // The object is made inactive before AddComponent, so the component's Awake waits until
        // Boot.Fill has set its fields. It runs when SetActive(true) is called.
        thumbnailObject.SetActive(false);
        EquipmentThumbnail thumbnail = thumbnailObject.AddComponent<EquipmentThumbnail>();
        Boot.Fill(thumbnail);
        thumbnailObject.SetActive(true);
        thumbnail.Load(3);
        Assert.True(GameRun.Until(() => thumbnail.image.Collection != null));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TraitItemRollsATraitThatIsKeptOrRejected()
    {
        GameRun.Start();
        bool applied = false;
        // The listener is added before the trait item is used, so the broadcast after
        // AcceptNewTrait cannot be missed.
        Messenger.AddListener("APPLY_TRAIT_SUCCESS", () => applied = true);

        // UseTraitItem is a coroutine, so it is started on the Equipment manager. It rolls trait 1
        // for unit 5 and uses up the one item 2 the player owns.
        Managers.Equipment.StartCoroutine(Managers.Equipment.UseTraitItem(5, 2));
        Assert.True(GameRun.Until(() => Managers.Equipment.NewTraitID == 1));
        Assert.Equal(5, Managers.Equipment.NewTraitUnitIndex);
        Assert.Equal(0, Managers.Inventory.getNumOwned(2));
        Managers.Equipment.AcceptNewTrait();
        // AcceptNewTrait clears NewTraitID at once. Only the later success broadcast means the
        // trait is on the unit.
        Assert.Equal(0, Managers.Equipment.NewTraitID);
        Assert.True(GameRun.Until(() => applied));
        Assert.Equal(1, Managers.Deck.getCard(5).TraitID);
        Assert.Equal("Veteran", Managers.Card.GetTraitData(1).Name);
    }

    [Fact]
    public void SquadEditsSwapIntoTakenSlotsAndKeepOneUnit()
    {
        GameRun.Start();
        DeckManager deck = Managers.Deck;

        // A reserve put on slot 1 swaps with the unit there; the squad keeps its size.
        Assert.NotNull(deck.AddCardToDeck(1, deck.getCard(5), 1));
        Assert.Equal(0, deck.getCard(1).DeckID);
        Assert.Equal(-1, deck.getCard(1).SlotID);
        Assert.Equal(4, deck.getNumDeckCards(1));
        Assert.True(GameRun.Until(() => deck.GetDeckByID(1).cards.Any(c => c.UnitIndex == 5)));
        Assert.DoesNotContain(deck.GetDeckByID(1).cards, c => c.UnitIndex == 1);

        // The last unit of a squad stays; a reserve has no squad to leave.
        deck.AddCardToDeck(2, 6, 1);
        Assert.True(GameRun.Until(() => deck.GetDeckByID(2).cards.Any(c => c.UnitIndex == 6)));
        // Unit 6 is squad 2's only unit, so removing it is refused. Unit 1 is now a reserve, so
        // removing it also returns null.
        Assert.Null(deck.RemoveCardFromDeck(6));
        Assert.Equal(2, deck.getCard(6).DeckID);
        Assert.Null(deck.RemoveCardFromDeck(1));
    }

    [Fact]
    public void SquadDamageRecoversOnePointPerRepairInterval()
    {
        GameRun.Start();
        ServiceDeckData squad = Managers.Deck.GetDeckByID(1);
        // These numbers fit one point of damage back every 60 seconds. After 130 seconds, 150
        // drops to 148. After 3600 seconds it drops to 90, and isRepairing reports false even
        // though damage is left.
        squad.SquadDamage = 150;
        squad.RepairStartTime = AbstractManagers.GameTime.seconds - 130;
        Assert.Equal(148, Managers.Deck.getCurrentDamage(1));
        Assert.True(Managers.Deck.isRepairing(1));

        squad.RepairStartTime = AbstractManagers.GameTime.seconds - 3600;
        Assert.Equal(90, Managers.Deck.getCurrentDamage(1));
        Assert.False(Managers.Deck.isRepairing(1));
    }

    [Fact]
    public void BulkScrapCountsOnlyLevelOneReservesOfTheTierAndNotTheUpgradingUnit()
    {
        GameRun.Start();
        // Unit 13 is level 2 and unit 14 sits in squad 1, so neither counts. Unit 16 is the one
        // being upgraded.
        const string units = @"""user_units"":[
 {""unit_index"":11,""unit_id"":2001,""deck_id"":0,""level"":1},{""unit_index"":12,""unit_id"":1,""deck_id"":0,""level"":1},
 {""unit_index"":13,""unit_id"":1,""deck_id"":0,""level"":2},{""unit_index"":14,""unit_id"":2,""deck_id"":1,""slot_id"":1,""level"":1},
 {""unit_index"":15,""unit_id"":3,""deck_id"":0,""level"":1},{""unit_index"":16,""unit_id"":7,""deck_id"":0,""level"":1}]";
        // The units, then the upgrade task on one of them, then the units again: counts follow each units reply.
        new APIResponse(new JSONObject("{\"result\":true," + units + "}"));
        // The upgrade task arrives after the first units reply. Only the second units reply can
        // therefore leave unit 16 out of the counts.
        new APIResponse(new JSONObject("{\"result\":true,\"user_tasks\":{\"unit_upgrade_index\":16,\"unit_upgrade_end_time\":4000000000}}"));
        new APIResponse(new JSONObject("{\"result\":true," + units + "}"));

        // The crate and the level 1 Rifleman; the Field Medic but not the Strike Team being upgraded.
        Assert.Equal(2, Managers.Deck.BulkScrapT1Count);
        Assert.Equal(1, Managers.Deck.BulkScrapT2Count);
    }

    [Fact]
    public void GearFitsOnlyWithABonusTheUnitCanUse()
    {
        GameRun.Start();
        // Item 10 gives no attack, health or skill. Item 13 is type 2 and gives only health.
        AbstractManagers.DispatchAPIResponse(new JSONObject(@"{""result"":true,""equipment"":[
 {""id"":10,""type"":1,""attack"":0,""health"":0},{""id"":11,""type"":1,""skill"":[{""id"":""evade"",""x"":1}]},
 {""id"":12,""type"":1,""skill"":[{""id"":""armored"",""x"":1}]},{""id"":13,""type"":2,""health"":2}]}"));

        // Unit 2 is a Scout, which has evade but no armor.
        Assert.False(Managers.Equipment.canEquipItem(2, 10));
        Assert.True(Managers.Equipment.canEquipItem(2, 11));
        Assert.False(Managers.Equipment.canEquipItem(2, 12));
        // Id 99 is not in the equipment list, so it is refused.
        Assert.False(Managers.Equipment.canEquipItem(2, 99));
        // Item 13 passes for unit -1 only when the third argument is true.
        Assert.True(Managers.Equipment.canEquipItem(-1, 13, true));
        Assert.False(Managers.Equipment.canEquipItem(-1, 13));
    }

    [Fact]
    public void TraitsNeedTheSkillAtMaxLevelAndItemsNeedTierFourAndStock()
    {
        GameRun.Start();
        AbstractManagers.DispatchAPIResponse(new JSONObject(@"{""result"":true,""traits_data"":[
 {""id"":1,""name"":""Veteran""},{""id"":2,""name"":""Riposte"",""skill"":{""id"":""counter"",""x"":1}},{""id"":3,""name"":""Ghost"",""skill"":{""id"":""evade"",""x"":1}}]}"));

        // The Rifleman gains counter only at its top level.
        Assert.True(Managers.Card.IsTraitApplicable(1, 0));
        // Traits 0 and 1 carry no skill, so both count as applicable.
        Assert.True(Managers.Card.IsTraitApplicable(1, 1));
        Assert.True(Managers.Card.IsTraitApplicable(1, 2));
        Assert.False(Managers.Card.IsTraitApplicable(1, 3));

        // The seed's Trait Kit fits the tier 4 Heavy Walker while one is owned, never the Rifleman.
        Assert.True(Managers.Equipment.IsTraitModifierAvailable(new ServiceCardData(8)));
        Assert.False(Managers.Equipment.IsTraitModifierAvailable(Managers.Deck.getCard(1)));
        // With item 2's stock set to 0, the same tier 4 unit no longer qualifies.
        AbstractManagers.DispatchAPIResponse(new JSONObject(@"{""result"":true,""user_inventory"":[{""item_id"":2,""num_owned"":0}]}"));
        Assert.False(Managers.Equipment.IsTraitModifierAvailable(new ServiceCardData(8)));
    }

    /// <summary>The debug screen's button: the server sets the scrap to the player's + 1000.</summary>
    private static void GiveScrap()
    {
        // The debug component is given text meshes for its user id and version slots. Frames then
        // runs so that its start code has run before the tap.
        DebugController debug = new GameObject("Debug").AddComponent<DebugController>();
        debug.UserIDSlot = new GameObject("UserID").AddComponent<tk2dTextMesh>();
        debug.VersionSlot = new GameObject("Version").AddComponent<tk2dTextMesh>();
        GameRun.Frames(0.1f);
        debug.AddSalvagePointsTapped();
        // The new account starts with no scrap, so the server's +1000 makes exactly 1000.
        Assert.True(GameRun.Until(() => Managers.Player.SalvagePoints == 1000));
    }
}
