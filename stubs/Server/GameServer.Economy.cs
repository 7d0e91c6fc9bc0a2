// Stand-in for the game server's economy: soft purchases, club upgrades, timed bags, free bonuses, progressive video rewards and deals; real money never validates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using golf;

namespace GolfServer
{
    public partial class Account
    {
        public bool EconomyStarted;
        public List<TimedBag> TimedBags = new List<TimedBag>();
        public DateTime FreeCoinsReadyAt;
        public DateTime FreeChestReadyAt;
        public int ProgressiveIndex;
        public List<shop_card> Deals = new List<shop_card>();
        public ulong PurchaseEvents;
    }

    // A timed bag in a slot; its timer runs once ReadyAt is set.
    public class TimedBag
    {
        public int Id;
        public int Slot;
        public DateTime? ReadyAt;
    }

    public partial class GameServer
    {
        const int TimedBagSlots = 4;
        const int FreeCoinsAmount = 100;
        const int FreeCoinsSeconds = 4 * 3600;
        const int FreeChestSeconds = 8 * 3600;
        const int DealSeconds = 24 * 3600;
        const int FreeChestBagId = 4001;
        // Product ids of the client's ProductIdsMapper.
        const int SoftCurrencyId = ProductIdsMapper.SOFT_CURRENCY_ID;
        const int HardCurrencyId = ProductIdsMapper.HARD_CURRENCY_ID;
        // The progressive video prizes, one per ad watched in a row.
        static readonly item_won[] ProgressivePrizes =
        {
            new item_won { items_id = SoftCurrencyId, quantity = 50 },
            new item_won { items_id = HardCurrencyId, quantity = 1 },
            new item_won { items_id = SoftCurrencyId, quantity = 150 },
            new item_won { items_id = HardCurrencyId, quantity = 3 }
        };

        readonly Random economyRandom = new Random();

        partial void RegisterEconomyHandlers()
        {
            Handle(req.type_enum.PURCHASE_PRODUCT_REQUEST, (c, r) => Send(c, new req { type = req.type_enum.PURCHASE_PRODUCT_RESPONSE, purchase_product_response_data = Purchase(c, r.purchase_product_request_data) }));
            Handle(req.type_enum.UPGRADE_PRODUCT, (c, r) => Send(c, new req { type = req.type_enum.UPGRADE_PRODUCT_RESULT, upgrade_product_result_data = Upgrade(c.Account, r.upgrade_product_data) }));
            Handle(req.type_enum.START_TIMED_BAG_FOR_SLOT_REQUEST, (c, r) => Send(c, new req { type = req.type_enum.START_TIMED_BAG_FOR_SLOT_RESPONSE, start_timed_bag_for_slot_response_field = StartTimedBag(c.Account, r.start_timed_bag_for_slot_request_field.slot) }));
            Handle(req.type_enum.OPEN_TIMED_BAG_FOR_SLOT_REQUEST, (c, r) => Send(c, new req { type = req.type_enum.OPEN_TIMED_BAG_FOR_SLOT_RESPONSE, open_timed_bag_for_slot_response_field = OpenTimedBag(c.Account, r.open_timed_bag_for_slot_request_field.slot) }));
            Handle(req.type_enum.OPEN_TIMED_BAG_FOR_PRODUCT_REQUEST, (c, r) => Send(c, new req { type = req.type_enum.OPEN_TIMED_BAG_FOR_PRODUCT_RESPONSE, open_timed_bag_for_product_response_field = OpenTimedBagForCash(c.Account, r.open_timed_bag_for_product_request_field.slot) }));
            Handle(req.type_enum.COLLECT_FREE_BONUS_REQUEST, (c, r) => Send(c, new req { type = req.type_enum.COLLECT_FREE_BONUS_RESPONSE, collect_free_bonus_response_data = CollectFreeBonus(c.Account, r.collect_free_bonus_request_data.type) }));
            Handle(req.type_enum.VIDEO_ADS_RESET_PROGRESSIVE_REQUEST, OnResetProgressive);
            Handle(req.type_enum.VALIDATE_TRANSACTION, OnValidateTransaction);
        }

        // A new account gets level 1 clubs with their first cards, the default ball items, and the
        // deals of the shop table; every session carries wallet, bags, bonuses and deals back.
        partial void FillEconomySessionState(ClientConnection client, session_state state)
        {
            Account account = client.Account;
            if (!account.EconomyStarted)
            {
                account.EconomyStarted = true;
                foreach (JsonElement club in LoadSheet("club"))
                {
                    SetProduct(account, Int(club, "id"), 1);
                    SetProduct(account, Int(club, "quantityId"), Ints(club, "maxValuePerLevel").FirstOrDefault());
                }
                foreach (int item in new[] { 0, 1000, 1500 })
                {
                    SetProduct(account, item, 1);
                }
                account.FreeCoinsReadyAt = account.FreeChestReadyAt = DateTime.UtcNow;
                foreach (JsonElement row in LoadSheet("shopList").Where(r => Value(r, "deal") == "true"))
                {
                    account.Deals.Add(new shop_card { id = account.Deals.Count + 1, product_id = Value(row, "id"), quantity = Int(row, "quantity"), price = Int(row, "price"), seconds_left = DealSeconds });
                }
            }
            state.user_data = BuildUserData(account);
            state.user_timed_bags.AddRange(account.TimedBags.Select(BagMessage));
            state.free_bonus_status.Add(NextBonus(account, free_bonus.game_type_enum.FREE_COINS));
            state.free_bonus_status.Add(NextBonus(account, free_bonus.game_type_enum.CHEST));
            state.shop_deal_status = new shop_cards();
            state.shop_deal_status.cards.AddRange(account.Deals);
            state.video_ads_status = new video_ads_data { video_progressive_reward_data = ProgressiveData(account) };
            state.customization_info = new customization_info();
            state.customization_info.ball_items.AddRange(account.EquippedBalls);
            state.customization_info.clubs.AddRange(account.EquippedClubs);
        }

        #region Purchases and upgrades

        // Soft currency only: the price comes from the account's deal or the shop table's row.
        purchase_product_result Purchase(ClientConnection client, purchase_product request)
        {
            Account account = client.Account;
            purchase_product_result result = new purchase_product_result { purchase_id = request.purchase_id };
            JsonElement row = LoadSheet("shopList").FirstOrDefault(r => Value(r, "id") == request.purchase_id);
            shop_card deal = request.is_deal ? account.Deals.FirstOrDefault(d => d.product_id == request.purchase_id) : null;
            int quantity = Math.Max(request.quantity, 1);
            if (row.ValueKind == JsonValueKind.Undefined || Value(row, "priceType") == "cash" || ((request.is_deal || Value(row, "deal") == "true") && deal == null))
            {
                result.result = purchase_product_result.result_enum.ERROR;
                return result;
            }
            ulong price = (ulong)((deal != null ? deal.price : Int(row, "price")) * quantity);
            if (account.SoftCurrency < price)
            {
                result.result = purchase_product_result.result_enum.INSUFFICIENT_FUNDS;
                return result;
            }
            account.SoftCurrency -= price;
            result.product_updates.Add(Update(user_info_update.type_enum.soft_currency, -(int)price, (int)account.SoftCurrency, SoftCurrencyId));
            result.product_updates.AddRange(Credit(account, Int(row, "productId"), (deal != null ? deal.quantity : Int(row, "quantity")) * quantity));
            result.virtual_purchase_event_id = ++account.PurchaseEvents;
            if (deal != null)
            {
                account.Deals.Remove(deal);
                shop_cards deals = new shop_cards();
                deals.cards.AddRange(account.Deals);
                Send(client, new req { type = req.type_enum.SHOP_CARDS, shop_card_data = deals });
            }
            return result;
        }

        // One level up for a club that holds the cards of the next level, paid at the price of its
        // current level in the currency of its upgrade row ("cash" is hard currency).
        upgrade_product_result Upgrade(Account account, upgrade_product request)
        {
            upgrade_product_result result = new upgrade_product_result { purchase_id = request.id.ToString(), result = upgrade_product_result.result_enum.ERROR };
            JsonElement club = LoadSheet("club").FirstOrDefault(r => Int(r, "id") == request.id);
            if (club.ValueKind == JsonValueKind.Undefined)
            {
                return result;
            }
            JsonElement item = LoadSheet("customizationList").FirstOrDefault(r => Int(r, "id") == request.id);
            JsonElement prices = LoadSheet("purchasesUpgradesList").FirstOrDefault(r => item.ValueKind != JsonValueKind.Undefined && Value(r, "type") == Value(item, "upgradePurchaseTag"));
            int[] cardsPerLevel = Ints(club, "maxValuePerLevel");
            int level = Quantity(account, request.id);
            if (prices.ValueKind == JsonValueKind.Undefined || level < 1 || level >= cardsPerLevel.Length || Quantity(account, Int(club, "quantityId")) < cardsPerLevel[level])
            {
                return result;
            }
            int[] priceList = Ints(prices, "priceList");
            string[] currencyList = Value(prices, "currencyList").Split(',');
            int cost = priceList[Math.Min(level - 1, priceList.Length - 1)];
            bool hard = currencyList[Math.Min(level - 1, currencyList.Length - 1)] == "cash";
            if ((hard ? account.HardCurrency : account.SoftCurrency) < (ulong)cost)
            {
                result.result = upgrade_product_result.result_enum.INSUFFICIENT_FUNDS;
                return result;
            }
            if (hard)
            {
                account.HardCurrency -= (ulong)cost;
            }
            else
            {
                account.SoftCurrency -= (ulong)cost;
            }
            SetProduct(account, request.id, level + 1);
            result.result = upgrade_product_result.result_enum.OK;
            return result;
        }

        // Real money is never taken here: every receipt is answered as failed.
        void OnValidateTransaction(ClientConnection client, req message)
        {
            validate_transaction request = message.validate_transaction_request_data;
            validate_transaction_result result = new validate_transaction_result { result = validate_transaction_result.result_enum.FAILED };
            if (request != null)
            {
                result.product_id = request.product_id;
                result.transaction_id = request.transaction_id;
            }
            Send(client, new req { type = req.type_enum.VALIDATE_TRANSACTION_RESULT, validate_transaction_response_data = result });
        }

        #endregion

        #region Timed bags

        partial void GiveTimedBag(Account account, int bagId, ref user_timed_bag bag)
        {
            for (int slot = 0; slot < TimedBagSlots; slot++)
            {
                if (!account.TimedBags.Any(b => b.Slot == slot))
                {
                    TimedBag given = new TimedBag { Id = bagId, Slot = slot };
                    account.TimedBags.Add(given);
                    bag = BagMessage(given);
                    return;
                }
            }
        }

        // Only one timer runs at a time; it lasts the bag's configured time.
        start_timed_bag_for_slot_response StartTimedBag(Account account, int slot)
        {
            start_timed_bag_for_slot_response response = new start_timed_bag_for_slot_response { result = start_timed_bag_for_slot_response.result_enum.ERROR };
            TimedBag bag = account.TimedBags.FirstOrDefault(b => b.Slot == slot);
            if (bag != null && bag.ReadyAt == null && !account.TimedBags.Any(b => b.ReadyAt > DateTime.UtcNow))
            {
                bag.ReadyAt = DateTime.UtcNow.AddSeconds(Int(TimedBagRow(bag.Id), "time"));
                response.result = start_timed_bag_for_slot_response.result_enum.OK;
                response.bag = BagMessage(bag);
            }
            return response;
        }

        // A bag opens once its timer is over.
        open_timed_bag_for_slot_response OpenTimedBag(Account account, int slot)
        {
            open_timed_bag_for_slot_response response = new open_timed_bag_for_slot_response { result = open_timed_bag_for_slot_response.result_enum.ERROR };
            TimedBag bag = account.TimedBags.FirstOrDefault(b => b.Slot == slot);
            if (bag != null && bag.ReadyAt <= DateTime.UtcNow)
            {
                response.result = open_timed_bag_for_slot_response.result_enum.OK;
                response.bag = BagMessage(bag);
                response.items_won.AddRange(OpenBag(account, bag));
            }
            return response;
        }

        // A running bag opens at once for pricePerTime per started timePerPrice seconds left.
        open_timed_bag_for_product_response OpenTimedBagForCash(Account account, int slot)
        {
            open_timed_bag_for_product_response response = new open_timed_bag_for_product_response { result = open_timed_bag_for_product_response.result_enum.ERROR };
            TimedBag bag = account.TimedBags.FirstOrDefault(b => b.Slot == slot);
            if (bag == null || !(bag.ReadyAt > DateTime.UtcNow))
            {
                return response;
            }
            JsonElement row = TimedBagRow(bag.Id);
            int perPrice = Int(row, "timePerPrice");
            ulong price = (ulong)((perPrice <= 0 ? 1 : (int)Math.Ceiling(SecondsLeft(bag) / (double)perPrice)) * Int(row, "pricePerTime"));
            bool hard = Value(row, "priceType") == "cash";
            if ((hard ? account.HardCurrency : account.SoftCurrency) < price)
            {
                response.result = open_timed_bag_for_product_response.result_enum.INSUFFICIENT_FUNDS;
                return response;
            }
            if (hard)
            {
                account.HardCurrency -= price;
            }
            else
            {
                account.SoftCurrency -= price;
            }
            response.result = open_timed_bag_for_product_response.result_enum.OK;
            response.bag = BagMessage(bag);
            response.items_won.AddRange(OpenBag(account, bag));
            return response;
        }

        List<item_won> OpenBag(Account account, TimedBag bag)
        {
            account.TimedBags.Remove(bag);
            JsonElement row = TimedBagRow(bag.Id);
            List<item_won> items = DrawCards(Int(row, "itemsNumber"), "common", Value(row, "canGetPremium") == "true" ? "premium" : "common", Value(row, "canGetVip") == "true" ? "vip" : "common");
            items.Add(new item_won { items_id = SoftCurrencyId, quantity = Draw(Value(row, "coinsPrizeDesc")) });
            items.Add(new item_won { items_id = HardCurrencyId, quantity = Draw(Value(row, "cashPrizeDesc")) });
            items.RemoveAll(i => i.quantity <= 0);
            items.ForEach(i => Credit(account, i.items_id, i.quantity));
            return items;
        }

        user_timed_bag BagMessage(TimedBag bag)
        {
            return new user_timed_bag { id = bag.Id, slot = bag.Slot, timer_started = bag.ReadyAt != null, seconds_left = bag.ReadyAt == null ? Int(TimedBagRow(bag.Id), "time") : SecondsLeft(bag) };
        }

        static int SecondsLeft(TimedBag bag)
        {
            return Math.Max(0, (int)Math.Ceiling((bag.ReadyAt.Value - DateTime.UtcNow).TotalSeconds));
        }

        JsonElement TimedBagRow(int id)
        {
            return LoadSheet("timedBagsList").First(r => Int(r, "id") == id);
        }

        #endregion

        #region Free bonuses and progressive rewards

        collect_free_bonus_result CollectFreeBonus(Account account, collect_free_bonus_request.game_type_enum type)
        {
            collect_free_bonus_result result = new collect_free_bonus_result();
            if (type == collect_free_bonus_request.game_type_enum.FREE_COINS)
            {
                if (account.FreeCoinsReadyAt <= DateTime.UtcNow)
                {
                    account.SoftCurrency += FreeCoinsAmount;
                    account.FreeCoinsReadyAt = DateTime.UtcNow.AddSeconds(FreeCoinsSeconds);
                }
                result.next_bonus = NextBonus(account, free_bonus.game_type_enum.FREE_COINS);
            }
            else
            {
                if (account.FreeChestReadyAt <= DateTime.UtcNow)
                {
                    JsonElement bag = LoadSheet("bagsList").First(r => Int(r, "id") == FreeChestBagId);
                    // Its premium and VIP cards, the rest common.
                    result.items_won.AddRange(DrawCards(Int(bag, "premiumCards"), "premium"));
                    result.items_won.AddRange(DrawCards(Int(bag, "vipCards"), "vip"));
                    result.items_won.AddRange(DrawCards(Int(bag, "itemsNumber") - Int(bag, "premiumCards") - Int(bag, "vipCards"), "common"));
                    result.items_won.ForEach(i => Credit(account, i.items_id, i.quantity));
                    account.FreeChestReadyAt = DateTime.UtcNow.AddSeconds(FreeChestSeconds);
                }
                result.next_bonus = NextBonus(account, free_bonus.game_type_enum.CHEST);
            }
            return result;
        }

        static free_bonus NextBonus(Account account, free_bonus.game_type_enum type)
        {
            DateTime readyAt = type == free_bonus.game_type_enum.FREE_COINS ? account.FreeCoinsReadyAt : account.FreeChestReadyAt;
            return new free_bonus { type = type, amount = type == free_bonus.game_type_enum.FREE_COINS ? FreeCoinsAmount : 0, seconds_left = Math.Max(0, (int)Math.Ceiling((readyAt - DateTime.UtcNow).TotalSeconds)) };
        }

        void OnResetProgressive(ClientConnection client, req message)
        {
            video_ads_reset_progressive_response response = new video_ads_reset_progressive_response { placement = video_ads_reset_progressive_response.placement_id.PROGRESSIVE_REWARD_VIDEO };
            if (message.video_ads_reset_progressive_request_data.placement == video_ads_reset_progressive_request.placement_id.PROGRESSIVE_REWARD_VIDEO)
            {
                client.Account.ProgressiveIndex = 0;
                response.video_ads_data = new video_ads_data { video_progressive_reward_data = ProgressiveData(client.Account) };
            }
            else
            {
                response.result = video_ads_reset_progressive_response.video_result_id.ERROR;
            }
            Send(client, new req { type = req.type_enum.VIDEO_ADS_RESET_PROGRESSIVE_RESPONSE, video_ads_reset_progressive_response_data = response });
        }

        // A rewarded video of the progressive placement watched to its end pays the prize of the
        // row's current slot and moves the row on; the player's client, if connected, is told.
        void OnRewardedVideoWatched(string userId, string placement)
        {
            Account account = FindAccount(userId);
            if (account == null || placement != "progressiveReward")
            {
                return;
            }
            video_ads_response response = new video_ads_response { placement = video_ads_response.placement_id.progressive };
            if (account.ProgressiveIndex < ProgressivePrizes.Length)
            {
                Credit(account, ProgressivePrizes[account.ProgressiveIndex].items_id, ProgressivePrizes[account.ProgressiveIndex].quantity);
                account.ProgressiveIndex++;
            }
            else
            {
                response.result = video_ads_response.video_result_id.ERROR;
            }
            response.video_ads_data = new video_ads_data { video_progressive_reward_data = ProgressiveData(account) };
            foreach (ClientConnection client in Clients.Where(c => c.Account == account))
            {
                Send(client, new req { type = req.type_enum.VIDEO_ADS_RESPONSE, video_ads_response_data = response });
            }
        }

        static video_progressive_reward_data ProgressiveData(Account account)
        {
            video_progressive_reward_data data = new video_progressive_reward_data { prize_index = account.ProgressiveIndex };
            data.prize_list.AddRange(ProgressivePrizes.Select(p => new item_won { items_id = p.items_id, quantity = p.quantity }));
            return data;
        }

        #endregion

        #region Inventory

        static int Quantity(Account account, int productId)
        {
            user_product product;
            return account.Products.TryGetValue(productId, out product) ? product.quantity : 0;
        }

        // A club's quantity is its level; its cards are the quantity of its quantity id.
        static void SetProduct(Account account, int productId, int quantity)
        {
            account.Products[productId] = new user_product { product_id = productId, quantity = quantity, level = quantity };
        }

        // Adds currency or products; the first cards of a club make it level 1.
        List<user_info_update> Credit(Account account, int productId, int quantity)
        {
            List<user_info_update> updates = new List<user_info_update>();
            if (productId == SoftCurrencyId)
            {
                account.SoftCurrency += (ulong)quantity;
                updates.Add(Update(user_info_update.type_enum.soft_currency, quantity, (int)account.SoftCurrency, productId));
                return updates;
            }
            if (productId == HardCurrencyId)
            {
                account.HardCurrency += (ulong)quantity;
                updates.Add(Update(user_info_update.type_enum.hard_currency, quantity, (int)account.HardCurrency, productId));
                return updates;
            }
            SetProduct(account, productId, Quantity(account, productId) + quantity);
            updates.Add(Update(user_info_update.type_enum.product, quantity, Quantity(account, productId), productId));
            JsonElement club = LoadSheet("club").FirstOrDefault(r => Int(r, "quantityId") == productId);
            if (club.ValueKind != JsonValueKind.Undefined && Quantity(account, Int(club, "id")) == 0)
            {
                SetProduct(account, Int(club, "id"), 1);
                updates.Add(Update(user_info_update.type_enum.product, 1, 1, Int(club, "id")));
            }
            return updates;
        }

        static user_info_update Update(user_info_update.type_enum type, int delta, int final, int productId)
        {
            return new user_info_update { type = type, delta_amount = delta, final_amount = final, product_id = productId };
        }

        // Cards of random clubs of those rarities (their customization item's, common without one),
        // one item per club drawn.
        List<item_won> DrawCards(int count, params string[] rarities)
        {
            List<JsonElement> customization = LoadSheet("customizationList");
            List<int> cardIds = LoadSheet("club").Where(r => rarities.Contains(customization.Where(c => Int(c, "id") == Int(r, "id")).Select(c => Value(c, "rarity")).FirstOrDefault() ?? "common")).Select(r => Int(r, "quantityId")).ToList();
            List<item_won> items = new List<item_won>();
            for (int i = 0; i < count && cardIds.Count > 0; i++)
            {
                int id = cardIds[economyRandom.Next(cardIds.Count)];
                item_won item = items.FirstOrDefault(w => w.items_id == id);
                if (item == null)
                {
                    items.Add(item = new item_won { items_id = id });
                }
                item.quantity++;
            }
            return items;
        }

        // A prize description "50-100" draws within the range, "2" is exact, "" is none.
        int Draw(string range)
        {
            int[] bounds = range.Split('-', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            return bounds.Length == 0 ? 0 : economyRandom.Next(bounds[0], bounds[bounds.Length - 1] + 1);
        }

        #endregion
    }
}
