/*
 * Fills a swipeable card grid from several sources: a card set filtered by rarity range, the
 * player's deck-free inventory, units of one card type, fusion results, plain card lists, and a
 * squad's fixed slots. Each loader builds a DataObject list and hands it to RefreshData, most of
 * them after EmptyData; LoadUnitsOfType instead adds entries one by one with AddData.
 * LoadInventory is the involved path: it filters through the shared filter, sorts, then collapses
 * identical adjacent cards into one entry with a Count. RemoveUnit works on those stacks, lowering
 * Count until the last copy leaves the grid.
 */
using System;
using System.Collections.Generic;

using DorvaDex.Data;
using Tyrant.Data;

public class UnitGrid : SwipeGrid, IInventoryFilter
{
    /// <summary>
    /// Only LoadInventory consults this filter, and Filter returns this same instance, so changes
    /// made through it apply on the next LoadInventory call.
    /// </summary>
    private InventoryFilter filter = new InventoryFilter();
    
    public InventoryFilter Filter
    {
        get
        {
            return this.filter;
        }
    }

    public void LoadUnits(ServiceUnitSetDescription desc)
    {
        EmptyData();
            
        List<DataObject> lCards = new List<DataObject>();
        List<Card> lInventory = Managers.Card.GetAllCards();
        foreach (Card c in lInventory)
        {
            // Rarity bounds are inclusive, so MinRarity 2 and MaxRarity 4 keep rarities 2, 3 and
            // 4, and only cards of the requested set pass.
            if ((c.Rarity >= desc.MinRarity && c.Rarity <= desc.MaxRarity) && (c.CardSet == desc.Set))
            {
                lCards.Add(new ServiceCardData(c.ID, null));
            }
        }
        lCards.Sort((i1, i2) =>
        {
            ServiceCardData c1 = (ServiceCardData)i1;
            ServiceCardData c2 = (ServiceCardData)i2;
            // The key packs rarity above card ID: rarity 3 with ID 42 gives 30042, and rarity 2
            // with ID 900 gives 20900. Comparing card2 to card1 puts higher rarity first, then
            // higher IDs within a rarity, as long as IDs stay below 10000.
            int card1val = Managers.Card.getCardRarity(c1.CardID) * 10000 + c1.CardID;
            int card2val = Managers.Card.getCardRarity(c2.CardID) * 10000 + c2.CardID;
            return card2val.CompareTo(card1val);
        });
        RefreshData(lCards);
    }

    public void LoadInventory()
    {
        List<DataObject> lCards = new List<DataObject>();
        List<ServiceCardData> inventory = Managers.Deck.GetInventoryWithoutDeck();
        List<ServiceCardData> filteredInventory = new List<ServiceCardData>(inventory.Count);
        for (int i = 0; i < inventory.Count; i++)
        {
            if (filter.Matches(inventory[i]))
            {
                // Count is reset to one so the stacking pass below counts copies from a single
                // card.
                inventory[i].Count = 1;
                filteredInventory.Add(inventory[i]);
            }
        }
        // Entries with the same UnitIndex compare equal. Otherwise they order by the packed
        // rarity/ID key descending, then TraitID, Level and EquipmentID ascending, and the unit
        // currently upgrading is placed after its otherwise identical twin. This leaves stackable
        // copies next to each other.
        filteredInventory.Sort((ServiceCardData card1, ServiceCardData card2) => 
        {
            if (card1.UnitIndex == card2.UnitIndex)
            {
                return 0;
            }
            int card1val = Managers.Card.getCardRarity(card1.CardID) * 10000 + card1.CardID;
            int card2val = Managers.Card.getCardRarity(card2.CardID) * 10000 + card2.CardID;
            int result = card2val.CompareTo(card1val);
            if (result != 0)
            {
                return result;
            }
            result = card1.TraitID.CompareTo(card2.TraitID);
            if (result != 0)
            {
                return result;
            }
            result = card1.Level.CompareTo(card2.Level);
            if (result != 0)
            {
                return result;
            }
            result = card1.EquipmentID.CompareTo(card2.EquipmentID);
            if (result != 0)
            {
                return result;
            }
            int upgradingIndex = Managers.Card.getUpgradingIndex();
            if (card1.UnitIndex == upgradingIndex)
            {
                result = 1;
            }
            if (card2.UnitIndex == upgradingIndex)
            {
                result = -1;
            }
            if (result == 0)
            {
                return 1;
            }
            return result;
        });
        // Two entries stack only when card, level, trait and equipment all match.
        Func<ServiceCardData, ServiceCardData, bool> CanStack = (ServiceCardData a, ServiceCardData b) =>
        {
            return a.CardID == b.CardID && a.Level == b.Level && a.TraitID == b.TraitID && a.EquipmentID == b.EquipmentID;
        };
        int upgradingUnitIndex = Managers.Card.getUpgradingIndex();
        // Each non-upgrading entry absorbs the run of stackable entries right after it: Count
        // grows and the absorbed entry is removed, so j stays put while the list shrinks. The
        // upgrading unit never absorbs others and is never absorbed. For example, three equal
        // copies plus the upgrading twin become one entry with Count 3 and one with Count 1.
        for (int j = 1; j < filteredInventory.Count; j++)
        {
            ServiceCardData scd1 = filteredInventory[j - 1];
            if (scd1.UnitIndex != upgradingUnitIndex)
            {
                while (j < filteredInventory.Count && CanStack(scd1, filteredInventory[j]))
                {
                    if (filteredInventory[j].UnitIndex == upgradingUnitIndex)
                    {
                        break;
                    }
                    scd1.Count++;
                    filteredInventory.RemoveAt(j);
                }
            }
        }
        for (int j = 0; j < filteredInventory.Count; j++)
        {
            lCards.Add(filteredInventory[j]);
        }
        RefreshData(lCards);
    }

    public void LoadUnitsOfType(int unit_id)
    {
        EmptyData();
        // Unlike LoadInventory, this reads the full deck inventory rather than the deck-free one,
        // and keeps every copy as its own entry.
        List<ServiceCardData> lInventory = Managers.Deck.Inventory;
        foreach (ServiceCardData scd in lInventory)
        {
            if (scd.CardID == unit_id)
            {
                AddData(scd);
            }
        }
    }

    public void LoadFusions(List<ServiceFusionData> fusions)
    {
        EmptyData();
        List<DataObject> lCards = new List<DataObject>();
        foreach (ServiceFusionData sfd in fusions)
        {
            lCards.Add(new ServiceCardData(sfd.UnitID, null));
        }
        RefreshData(lCards);
    }

    public void LoadUnits(List<Card> cards)
    {
        EmptyData();
        List<DataObject> lCards = DataObject.convertDataList(cards);
        RefreshData(lCards);
    }
    
    public void LoadUnits(List<ServiceCardData> cards)
    {
        EmptyData();
        List<DataObject> lCards = DataObject.convertDataList(cards);
        RefreshData(lCards);
    }

    public void LoadSquad(int squad_id)
    {
        EmptyData();
        List<ServiceCardData> lCards = Managers.Deck.getCardsInDeck(squad_id);
        List<DataObject> lSlots = new List<DataObject>();
        // There is one null per deck slot, and any slot left null stays in the list as an empty
        // position.
        for (int i = 0; i < Managers.Deck.MaxDeckCards; ++i)
        {
            lSlots.Add(null);
        }
        // Cards with a fixed slot are placed first, so the unslotted ones below only take the gaps
        // left over.
        foreach (ServiceCardData scd in lCards)
        {
            if (scd.SlotID >= 0)
            {
                lSlots[scd.SlotID] = scd;
            }
        }
        foreach (ServiceCardData scd in lCards)
        {
            if (scd.SlotID < 0)
            {
                lSlots[this.getAvailableSlot(lSlots)] = scd;
            }
        }
        RefreshData(lSlots);
    }

    /// <summary>
    /// Returns the first null index, or 0 when every slot is taken; in that case the card
    /// overwrites slot 0.
    /// </summary>
    private int getAvailableSlot(List<DataObject> data)
    {
        for (int i = 0; i < data.Count; ++i)
        {
            if (data[i] == null)
            {
                return i;
            }
        }
        return 0;
    }

    public void RemoveUnit(ServiceCardData card)
    {
        // The lookup is by reference, so the card must be the same object that sits in the data
        // source.
        int iIndex = this._dataSource.FindIndex((d) => { return (d as ServiceCardData) == card; });
        // A single copy removes the tile; a stack just loses one from its Count.
        if (card.Count == 1)
        {
            this._dataSource.RemoveAt(iIndex);
        }
        else
        {
            card.Count -= 1;
        }
        // Marks the grid dirty because the data source changed without going through RefreshData.
        this._dirty = true;
    }
}
