/*
 * Builds and saves sales-order lines: it adds deposit lines for products that carry deposits,
 * applies customer promotions to the order lines, adds mandatory free-of-charge lines, and writes
 * the header, lines and line promotions in one SQLite transaction. CalculateOrders is the entry
 * point for pricing. It runs ApplyPromotion, turns the qualifying free-product options into new
 * lines, and calls CalculateDeposits for each one. The promotion code works on the caller's lists
 * in place, so the option lists it fills and prunes are the ones the caller later shows or reads
 * back as selections. OrderSave runs after that: it checks the totals, derives the header status
 * from shipped and billed quantities, saves the rows and updates the current visit's order total.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using MobileLibrary;
using ORD;
using PRM;
using PRD;
using APP;
using CUS;

namespace ORD
{
    /// <summary>
    /// Static helpers only; no state is kept between calls, and everything flows through the
    /// order-detail and option lists passed in.
    /// </summary>
    public class Functions
    {
        /// <summary>
        /// Keeps the deposit lines of an order in step with a product line whose quantity moved
        /// from oldQuantity to newQuantity. It adjusts an existing deposit line by the difference,
        /// or creates a new one sized from newQuantity when none matches.
        /// </summary>
        public static void CalculateDeposits(decimal oldQuantity, decimal newQuantity, Product product, ref List<OrderDetail> orderDetails)
        {
            // Deposit lines are only maintained for products that have a deposit list and are not
            // of the Reciped type; otherwise the call changes nothing.
            if (product.Deposits != null && product.ProductType != ProductTypes.Reciped)
            {
                bool productFound = false;
                // Each deposit is handled on its own, so a product with two deposit products can
                // touch or create two separate lines.
                foreach (Deposit deposit in product.Deposits)
                {
                    // Reset for each deposit so that a match for one deposit product does not stop
                    // a line from being created for the next.
                    productFound = false;
                    foreach (OrderDetail orderDetail in orderDetails)
                    {
                        if (orderDetail.IdProduct == deposit.IdDepositProduct
                            && orderDetail.DsProcessNo.Equals("deposit")
                            && orderDetail.Valid)
                        {
                            // Applies only the change, scaled by the deposit ratio. Example: old
                            // 2, new 5, ratio 2 gives +6 on the existing line. If several valid
                            // lines match, each one is adjusted.
                            orderDetail.MtQuantity += (newQuantity - oldQuantity) * deposit.MtRatio;
                            orderDetail.MtQuantitySmall = orderDetail.MtQuantity;
                            // A line that drops to zero or below is marked invalid rather than
                            // removed, so it stays in the list but is ignored by later matching
                            // and by the valid-only queries elsewhere.
                            orderDetail.Valid = (orderDetail.MtQuantity > 0);
                            orderDetail.MtPriceGross = orderDetail.MtPriceUnit * orderDetail.MtQuantity;
                            orderDetail.MtPriceNet = orderDetail.MtPriceGross;
                            orderDetail.MtTaxRate = deposit.DepositProduct.MtVatRate;
                            orderDetail.MtTaxAmount = orderDetail.MtPriceNet * orderDetail.MtTaxRate / 100;
                            productFound = true;
                        }
                    }
                    // No live deposit line exists for this deposit product, so the full new
                    // quantity is used, not the difference. Example: new 5, ratio 2 gives a line
                    // of 10.
                    if (!productFound)
                    {
                        OrderDetail newDepositLine = OrderDetail.GetInstance();
                        // The sequence follows the current list length; OrderSave renumbers valid
                        // lines before saving.
                        newDepositLine.MtSequence = Convert.ToInt16(orderDetails.Count + 1);
                        newDepositLine.IdProduct = deposit.IdDepositProduct;
                        newDepositLine.DsProduct = deposit.DepositProduct.DsProduct;
                        newDepositLine.DsProductNo = deposit.DepositProduct.DsProductNo;
                        // Deposit lines always use the Pi unit, and the price lookup on the next
                        // line depends on this.
                        newDepositLine.IdUnit = PRD.Units.Pi.ToInt16();
                        newDepositLine.MtQuantity = newQuantity * deposit.MtRatio;
                        newDepositLine.MtQuantitySmall = newDepositLine.MtQuantity;
                        newDepositLine.MtQuantityShipped = 0;
                        newDepositLine.MtQuantityBilled = 0;
                        newDepositLine.IdOrderDetailStatus = OrderStatuses.Open;
                        newDepositLine.IdOrderDetailType = OrderDetailTypes.Normal;
                        newDepositLine.DsOrderDetailType = "Satış";
                        newDepositLine.IdProductType = ProductTypes.Deposit;
                        // First throws InvalidOperationException when the deposit product has no
                        // Pi unit. A Pi unit with a null price gives a unit price of 0.
                        newDepositLine.MtPriceUnit = deposit.DepositProduct.Units.First(k => k.IdUnit == newDepositLine.IdUnit).MtPrice ?? 0;
                        // Weights come from the product's first unit entry, not from the Pi unit
                        // chosen above.
                        newDepositLine.MtWeightNet = newDepositLine.MtQuantity * deposit.DepositProduct.Units[0].MtWeightNet;
                        newDepositLine.MtWeightGross = newDepositLine.MtQuantity * deposit.DepositProduct.Units[0].MtWeightGross;
                        newDepositLine.MtPriceGross = newDepositLine.MtPriceUnit * newDepositLine.MtQuantity;
                        newDepositLine.MtPriceNet = newDepositLine.MtPriceGross;
                        newDepositLine.MtTaxRate = deposit.DepositProduct.MtVatRate;
                        newDepositLine.MtTaxAmount = newDepositLine.MtPriceNet * newDepositLine.MtTaxRate / 100;
                        newDepositLine.DsProcessNo = "deposit";
                        newDepositLine.Valid = true;
                        orderDetails.Add(newDepositLine);
                    }

                }
            }
        }
        /// <summary>
        /// Evaluates the customer promotions against the valid order lines in several passes. It
        /// finds the matching rules and matched lines, builds the free-product and discount
        /// options, attaches discounts that need no choice directly to lines, and reconciles free
        /// lines already in the order against the offered quantities. freeProductOptions is cleared
        /// and refilled in place. dueOptions and discountOptions are replaced through the ref
        /// parameters at the end.
        /// </summary>
        public static void ApplyPromotion(
            List<Promotion> promotions,
            bool agentCanChoosePromo,
            ref List<OrderDetail> orderDetails,
            ref List<PromoFreeProductOptions> freeProductOptions,
            ref List<PromoDueOptions> dueOptions,
            ref List<PromoDiscountOptions> discountOptions,
            ref List<PromoSelectedOptions> selectedOptions)
        {
            bool orderDetailMatches = false;
            bool isQuantityRule = false;
            bool orderCompleteMatched = false;
            decimal reqOrderValue = 0;
            decimal orderValue = 0;
            decimal orderCompleteValue = 0;
            decimal reqOrderQuantity = 0;
            decimal orderQuantity = 0;
            int orderCompleteQuantity = 0;
            int orderMatchedQuantity = 0;
            // Cut down for each rule to the smallest whole number of times the ordered amount
            // covers a detail's lower bound; the free quantity is multiplied by it later.
            int multiplier = 0;

            List<OrderDetail> orderDetailsValid =
                (from od in orderDetails where od.Valid select od).ToList();
            // Rules that passed, and one record per order line that matched a rule detail; the
            // second list later drives the discount pass.
            List<PromoRulesMatched> matchingRules = new List<PromoRulesMatched>();
            List<PromoOrderDetailsMatched> matchingOrderDetails = new List<PromoOrderDetailsMatched>();
            // Only promotions of the CustomerPromotion type are evaluated.
            foreach (Promotion promotion in
                (from promot in promotions
                 where (promot.IdPromotionType).Equals(PromotionTypes.CustomerPromotion)
                 select promot).ToList())
            {
                // Rules are tried in MtSequence order, which matters for OneGroup (stop at the
                // first rule that passes) and for AllGroups (stop at the first that fails).
                foreach (PromotionRule rule in
                    (from r in promotion.Rules orderby r.MtSequence select r).ToList())
                {
                    // 100000 acts as the starting ceiling; a detail with a positive lower bound
                    // only lowers it.
                    multiplier = 100000;
                    orderCompleteQuantity = 0;
                    orderCompleteValue = 0;
                    // A rule with a currency sets a minimum total value, and one without sets a
                    // minimum total quantity; the other threshold becomes 0, so it always passes.
                    reqOrderValue = (rule.IdCurrency != null ? rule.MtAmount : 0);
                    reqOrderQuantity = (rule.IdCurrency == null ? rule.MtAmount : 0);
                    foreach (PromotionRuleDetail ruleDetail in rule.RuleDetails)
                    {
                        // A detail can name a single product or a product group; for a group, any
                        // member product counts as a match.
                        List<int> productsinGroup = new List<int>();
                        if (ruleDetail.IdProductGroup != null)
                        {
                            ProductGroup currentGroup =
                                ProductGroup.GetInstance(ruleDetail.IdProductGroup.Value);
                            productsinGroup = currentGroup.MemberProductIDs;
                        }
                        // The detail's own currency decides whether its range is checked against
                        // summed quantity or summed gross value.
                        isQuantityRule = (ruleDetail.IdCurrency == null);
                        orderQuantity = 0;
                        orderValue = 0;
                        decimal ratio;
                        foreach (OrderDetail orderDetail in orderDetailsValid)
                        {
                            int idOrderProduct = orderDetail.IdProduct.Value;
                            // Only Normal lines count toward a rule, so free-of-charge and other
                            // line types never trigger promotions.
                            if ((orderDetail.IdOrderDetailType).Equals(OrderDetailTypes.Normal)
                                && (orderDetail.IdProduct.Equals(ruleDetail.IdProduct)
                                || (ruleDetail.IdProductGroup != null
                                && productsinGroup.Contains(idOrderProduct))))
                            {
                                if (isQuantityRule)
                                {
                                    Product orderedProduct = Product.GetInstance(orderDetail.IdProduct);
                                    // For quantity rules, the line quantity is scaled by the
                                    // product's UnitMultiplier between the line's unit and the
                                    // detail's unit before summing. Value rules use a ratio of 1.
                                    ratio = orderedProduct.UnitMultiplier(orderDetail.IdUnit.Value, ruleDetail.IdUnit);

                                }
                                else
                                {
                                    ratio = 1;
                                }
                                // Only positive gross amounts add to the value total, while the
                                // quantity total includes every matched line.
                                if (orderDetail.MtPriceGross > 0)
                                {
                                    orderValue += orderDetail.MtPriceGross;
                                }
                                orderQuantity += ratio * orderDetail.MtQuantity;

                                PromoOrderDetailsMatched matchingOrderDetail = new PromoOrderDetailsMatched();
                                matchingOrderDetail.IdPromotion = promotion.IdPromotion;
                                matchingOrderDetail.DsPromotion = promotion.DsPromotion;
                                matchingOrderDetail.DsNote = promotion.DsNote;
                                matchingOrderDetail.IdPromotionRule = rule.IdPromotionRule;
                                matchingOrderDetail.DsProcessNo = orderDetail.DsProcessNo;
                                matchingOrderDetail.IdApplicationMode = promotion.IdApplicationMode;
                                matchingOrderDetail.Valid = true;
                                matchingOrderDetails.Add(matchingOrderDetail);
                            }
                        }
                        if (isQuantityRule)
                        {
                            // Both range ends are inclusive. Example: from 10, to 50, ordered 25
                            // gives a match.
                            orderDetailMatches = ((orderQuantity >= ruleDetail.MtAmountFrom)
                                && (orderQuantity <= ruleDetail.MtAmountTo));
                            // Example: from 10, ordered 25 gives 25/10 = 2.5, truncated to 2. With
                            // two details giving 2 and 3, the multiplier ends at 2. A lower bound
                            // of 0 leaves the multiplier unchanged.
                            if (Convert.ToDecimal(ruleDetail.MtAmountFrom) > 0 && (multiplier > orderQuantity / Convert.ToDecimal(ruleDetail.MtAmountFrom)))
                            {
                                multiplier = Extension.ToInt32(decimal.Truncate(orderQuantity / Convert.ToDecimal(ruleDetail.MtAmountFrom)));
                            }
                        }
                        else
                        {
                            orderDetailMatches = ((orderValue >= ruleDetail.MtAmountFrom)
                                && (orderValue <= ruleDetail.MtAmountTo));
                            if (Convert.ToDecimal(ruleDetail.MtAmountFrom) > 0 && (multiplier > orderValue / Convert.ToDecimal(ruleDetail.MtAmountFrom)))
                            {
                                multiplier = Extension.ToInt32(decimal.Truncate(orderValue / Convert.ToDecimal(ruleDetail.MtAmountFrom)));
                            }

                        }
                        // A detail whose unit id is 0 forces the multiplier to 1, overriding what
                        // was computed for it.
                        if (ruleDetail.IdUnit == 0)
                        {
                            multiplier = 1;
                        }
                        // The first detail out of range stops the loop, leaving orderDetailMatches
                        // false, so the whole rule fails.
                        if (!orderDetailMatches)
                            break;
                        // Totals across the rule's details feed the rule-level minimums; the
                        // quantity is added in its Int32 form from Extension.ToInt32.
                        orderMatchedQuantity = Extension.ToInt32(orderQuantity);
                        orderCompleteValue += orderValue;
                        orderCompleteQuantity += orderMatchedQuantity;
                    }
                    orderCompleteMatched = (orderDetailMatches
                        && orderCompleteValue >= reqOrderValue
                        && orderCompleteQuantity >= reqOrderQuantity);

                    // On failure, matched-line records of this rule are switched off. Unless the
                    // promotion is AllGroups, the next rule is then tried.
                    if (!orderCompleteMatched)
                    {
                        if (matchingOrderDetails.Count > 0)
                        {
                            for (int i = 0; i <= matchingOrderDetails.Count - 1; i++)
                            {
                                if (matchingOrderDetails[i].IdPromotionRule.Equals(rule.IdPromotionRule)
                                    && matchingOrderDetails[i].Valid)
                                {
                                    matchingOrderDetails[i].Valid = false;
                                }
                            }
                        }
                        if (!(promotion.IdApplicationCondition).Equals(ApplicationConditions.AllGroups))
                            continue;
                        // Under AllGroups, one failed rule voids the whole promotion: every
                        // matched line and every earlier passing rule of it are invalidated, and
                        // its remaining rules are skipped.
                        for (int i = 0; i <= matchingOrderDetails.Count - 1; i++)
                        {
                            if (matchingOrderDetails[i].IdPromotion.Equals(promotion.IdPromotion)
                                && matchingOrderDetails[i].Valid)
                            {
                                matchingOrderDetails[i].Valid = false;
                            }
                        }
                        for (int i = 0; i <= matchingRules.Count - 1; i++)
                        {
                            if (matchingRules[i].IdPromotion.Equals(promotion.IdPromotion)
                                && matchingRules[i].Valid)
                            {
                                matchingRules[i].Valid = false;
                            }
                        }
                        break;
                    }

                    // Each passing rule is recorded with the multiplier worked out for it.
                    PromoRulesMatched matchingRule = new PromoRulesMatched();
                    matchingRule.IdPromotion = promotion.IdPromotion;
                    matchingRule.DsPromotion = promotion.DsPromotion;
                    matchingRule.DsNote = promotion.DsNote;
                    matchingRule.IdPromotionRule = rule.IdPromotionRule;
                    matchingRule.MtFreeOfChargeMultiplier = multiplier;
                    matchingRule.ApplicationMode = promotion.IdApplicationMode;
                    matchingRule.ApplicationCondition = promotion.IdApplicationCondition;
                    matchingRule.Valid = true;
                    matchingRules.Add(matchingRule);
                    // Under OneGroup, the first passing rule in sequence is the only one kept for
                    // the promotion.
                    if ((promotion.IdApplicationCondition).Equals(ApplicationConditions.OneGroup))
                        break;
                }
            }
            {
                // Second pass: turns the free-amount rewards of the valid rules into free-product
                // options shown to the agent.
                List<PromotionReward> rewards = null;
                // Emptied here, so the options are always rebuilt from the current order; the
                // caller's list is modified in place.
                freeProductOptions.Clear();
                bool isAnySelected = false;
                foreach (PromoRulesMatched matchingRule in (from k in matchingRules where k.Valid select k).ToList())
                {
                    rewards = PromotionReward.RetrieveAll(matchingRule.IdPromotionRule);
                    // A reward is hidden when the agent has already picked a different reward of
                    // the same rule on the selection page.
                    foreach (PromotionReward reward in rewards)
                    {
                        //Seçim sayfasında birden fazla grup var ise bu grup seçilmiş mi?
                        isAnySelected = selectedOptions.Where(opt => (opt.IdPromotionRule.Equals(matchingRule.IdPromotionRule))
                          && (!opt.IdPromotionReward.Equals(reward.IdPromotionReward))).Any();
                        //Yukarıda grup bulunamadı ise, önceden seçilmiş olan orderdetayların içeriği burada dönecek.
                        if (!isAnySelected)
                        {
                            // If nothing was picked on the page, the promotions already stored on
                            // the order lines are checked for a different reward of the same rule.
                            foreach (OrderDetail orderDetail in orderDetailsValid)
                            {
                                isAnySelected = orderDetail.Promotions.Where(pr =>
                                    pr.IdPromotionRule.Equals(matchingRule.IdPromotionRule)
                                    && (!pr.IdPromotionReward.Equals(reward.IdPromotionReward))).Any();
                                if (isAnySelected)
                                    break;
                            }
                        }
                        //Seçim sayfasında X ay Y ürün kuralı var mı?
                        if (!isAnySelected)
                        {
                            // For SelectedGroup promotions, picking any other reward of the same
                            // promotion also hides this one.
                            isAnySelected = selectedOptions.Where(so => so.IdPromotion == reward.IdPromotion
                            && so.IdPromotionReward != reward.IdPromotionReward
                            && Promotion.GetInstance(so.IdPromotion).IdApplicationCondition == ApplicationConditions.SelectedGroup).Any();
                        }
                        if (!isAnySelected)
                        {
                            if (reward.MtFreeAmount != null)
                            {
                                PromoFreeProductOptions freeProduct = new PromoFreeProductOptions();
                                // PK numbers the options in the order they are added, starting at
                                // 1.
                                freeProduct.PK = freeProductOptions.Count + 1;
                                if (reward.IdProductGroup != null)
                                {
                                    ProductGroup actualGroup = ProductGroup.GetInstance((int)reward.IdProductGroup);
                                    freeProduct.IdProductGroup = actualGroup.IdProductGroup;
                                    freeProduct.DsProduct = actualGroup.DsProductGroup;
                                }
                                else
                                {
                                    Product actualProduct = Product.GetInstance(reward.IdProduct);
                                    if (actualProduct != null)
                                    {
                                        freeProduct.IdProduct = actualProduct.IdProduct;
                                        freeProduct.DsProduct = (actualProduct.DsProductNo + " "
                                            + actualProduct.DsProduct);
                                    }
                                }
                                freeProduct.DsPromotion = matchingRule.DsPromotion;
                                freeProduct.DsNote = matchingRule.DsNote;
                                freeProduct.IdPromotion = matchingRule.IdPromotion;
                                // Free quantity = reward amount × rule multiplier. Example: 3 free
                                // per step with a multiplier of 2 gives 6.
                                freeProduct.MtQuantity = Convert.ToInt32(reward.MtFreeAmount.Value)
                                    * matchingRule.MtFreeOfChargeMultiplier;
                                freeProduct.MtCompanyShare = Extension.ToInt32(reward.MtCompanyShare.Value);
                                freeProduct.IdUnit = reward.IdUnit.Value;
                                freeProduct.DsProduct = freeProduct.DsProduct;
                                freeProduct.IdPromotionRule = matchingRule.IdPromotionRule;
                                freeProduct.IdPromotionReward = reward.IdPromotionReward;
                                freeProduct.ApplicationMode = matchingRule.ApplicationMode;
                                // An option is optional when its rule has several rewards to
                                // choose from, or the promotion is SelectedGroup; optional entries
                                // get " (*)" on their description.
                                freeProduct.FlOptional = ((rewards.Count > 1)
                                    || (matchingRule.ApplicationCondition == ApplicationConditions.SelectedGroup));
                                freeProduct.Valid = true;
                                if (freeProduct.FlOptional)
                                {
                                    freeProduct.DsPromotion += " (*)";
                                }
                                // A reward whose product lookup returned null and that has no
                                // group is dropped rather than offered.
                                if (freeProduct.IdProduct == null && freeProduct.IdProductGroup == null)
                                    continue;
                                freeProductOptions.Add(freeProduct);
                            }
                        }
                    }
                }
                foreach (OrderDetail orderDetailTmp in orderDetailsValid)
                {
                    if (orderDetailTmp.IdOrderDetailType != OrderDetailTypes.ProductReturn)
                    {
                        foreach (OrderDetailPromo detailPromoTmp in orderDetailTmp.Promotions)
                        {
                            if (detailPromoTmp.Valid && !(detailPromoTmp.FlFree))
                            {
                                detailPromoTmp.Valid = false;
                            }
                        }
                    }
                }
                // Third pass: discount rewards of the matched lines are either attached to the
                // line directly or offered as options.
                foreach (PromoOrderDetailsMatched matchingOrderDetail in
                    (from k in matchingOrderDetails where k.Valid select k).ToList())
                {
                    rewards = PromotionReward.RetrieveAll(matchingOrderDetail.IdPromotionRule);
                    foreach (PromotionReward reward in rewards)
                    {
                        if (reward.MtDiscount != null)
                        {
                            // && binds tighter than ||. The discount is attached directly when the
                            // rule has exactly one reward, the promotion is not SelectedGroup, and
                            // it is not an agent-choosable OnDemand promotion. It is also attached
                            // when the agent explicitly selected this reward for this rule.
                            if ((rewards.Count == 1)
                                && Promotion.GetInstance(reward.IdPromotion).IdApplicationCondition !=
                                    ApplicationConditions.SelectedGroup
                                && !(agentCanChoosePromo
                                    && (matchingOrderDetail.IdApplicationMode).Equals(ApplicationModes.OnDemand))
                                || selectedOptions.Where(opt =>
                                    (opt.IdPromotionRule.Equals(matchingOrderDetail.IdPromotionRule))
                                    && (opt.IdPromotionReward.Equals(reward.IdPromotionReward))).Any())
                            {
                                OrderDetailPromo promo = OrderDetailPromo.GetInstance();
                                promo.IdPromotion = matchingOrderDetail.IdPromotion;
                                promo.IdPromotionRule = matchingOrderDetail.IdPromotionRule;
                                promo.IdPromotionReward = reward.IdPromotionReward;
                                promo.MtPromotionRate = reward.MtDiscount;
                                promo.MtMaxDiscountRate = reward.MtMaxDiscount;
                                promo.MtPromotionAmount = 0;
                                promo.MtCompanyShare = reward.MtCompanyShare;
                                promo.FlFree = false;
                                promo.Valid = true;
                                // The promotion goes on the first valid line carrying the matched
                                // line's process number; First throws when no such line is left.
                                orderDetailsValid
                                    .Where(od => od.DsProcessNo.Equals(matchingOrderDetail.DsProcessNo))
                                    .First().Promotions.Add(promo);
                            }
                            else if ((discountOptions
                                .Where(disc => disc.IdPromotionReward.Equals(reward.IdPromotionReward))
                                .Count() == 0))
                            {
                                // Otherwise the discount is offered once per reward id; the check
                                // above stops a reward matched on several lines from appearing
                                // twice.
                                PromoDiscountOptions discount = new PromoDiscountOptions();
                                discount.IdPromotion = matchingOrderDetail.IdPromotion;
                                discount.DsPromotion = (matchingOrderDetail.DsPromotion + " (*)");
                                discount.DsNote = matchingOrderDetail.DsNote;
                                discount.IdPromotionRule = matchingOrderDetail.IdPromotionRule;
                                discount.IdPromotionReward = reward.IdPromotionReward;
                                discount.ApplicationMode = matchingOrderDetail.IdApplicationMode;
                                discount.MtDiscount = reward.MtDiscount.Value;
                                discount.FlOptional = true;
                                discount.Valid = true;
                                discountOptions.Add(discount);
                            }
                        }
                    }

                }
                // Fourth pass: every free promotion already on a line is checked against the
                // options just rebuilt, so free lines that are no longer earned are switched off.
                List<int> removeFromRules = new List<int>();
                bool rewardFound = false;
                foreach (OrderDetail orderDetail in orderDetailsValid)
                {
                    for (int matchLoop = 0; matchLoop <= orderDetail.Promotions.Count - 1; matchLoop++)
                    {
                        OrderDetailPromo promo = orderDetail.Promotions[matchLoop];
                        if (promo.FlFree)
                        {
                            rewardFound = false;
                            foreach (PromoFreeProductOptions free in
                                (from free in freeProductOptions
                                 where free.IdPromotionReward.Equals(promo.IdPromotionReward)
                                 select free).ToList())
                            {
                                // An option covers the line only when units match and the product
                                // is either the option's product or a member of its group.
                                if ((free.IdUnit == orderDetail.IdUnit))
                                {
                                    if (!(orderDetail.IdProduct.Equals(free.IdProduct)))
                                    {
                                        if (free.IdProductGroup == null)
                                            continue;
                                        List<int> productsinGroup =
                                            ProductGroup.GetInstance(free.IdProductGroup.Value).MemberProductIDs;
                                        if (!(productsinGroup.Contains(orderDetail.IdProduct.Value)))
                                            continue;
                                    }
                                    rewardFound = true;
                                    if ((Convert.ToInt64(free.MtQuantity) >= Convert.ToInt64(orderDetail.MtQuantity)))
                                    {
                                        free.MtQuantity -= Extension.ToInt32(orderDetail.MtQuantity);
                                    }
                                    else
                                    {
                                        orderDetail.Valid = false;
                                    }
                                    // Taking an optional free reward records its rule, so the
                                    // discount and due options of that rule are withdrawn below.
                                    if (free.FlOptional)
                                    {
                                        removeFromRules.Add(free.IdPromotionRule);
                                    }
                                }
                            }
                            // A free line whose reward is no longer offered in a matching unit and
                            // product is invalidated.
                            if (!rewardFound)
                            {
                                orderDetail.Valid = false;
                            }
                        }
                    }
                }
                foreach (int rule in removeFromRules)
                {
                    for (int option = 0; option <= discountOptions.Count - 1; option++)
                    {
                        if (discountOptions[option].IdPromotionRule == rule)
                        {
                            discountOptions[option].Valid = false;
                        }
                    }
                    for (int option = 0; option <= dueOptions.Count - 1; option++)
                    {
                        if (dueOptions[option].IdPromotionRule == rule)
                        {
                            dueOptions[option].Valid = false;
                        }
                    }
                }
                // Options fully used by existing free lines are hidden. Example: 4 offered and a
                // free line of 4 leaves 0.
                for (int option = 0; option <= freeProductOptions.Count - 1; option++)
                {
                    if (freeProductOptions[option].MtQuantity == 0)
                    {
                        freeProductOptions[option].Valid = false;
                    }
                }
                // Re-filtered so that lines invalidated above, and line types other than Normal
                // and FreeOfCharge, are skipped by the recalculation.
                orderDetailsValid =
                    (from od in orderDetailsValid
                     where (od.Valid)
                         && ((od.IdOrderDetailType).Equals(OrderDetailTypes.Normal)
                         || (od.IdOrderDetailType).Equals(OrderDetailTypes.FreeOfCharge))
                     select od).ToList();
                // Each remaining line is recalculated through OrderDetail.Calculate after its
                // promotions were rebuilt.
                foreach (OrderDetail orderDetail in orderDetailsValid)
                {
                    orderDetail.Calculate();
                }
                // Discount options already chosen by the agent are hidden: those of the same rule,
                // and for SelectedGroup promotions, every option of the same promotion.
                foreach (PromoSelectedOptions selOpt in selectedOptions)
                {
                    var selectedRuleId = selOpt.IdPromotionRule;
                    var selectedPromotionId = selOpt.IdPromotion;
                    var isSelectedGroup = Promotion.GetInstance(selectedPromotionId)
                        .IdApplicationCondition == ApplicationConditions.SelectedGroup;
                    foreach (PromoDiscountOptions discountOption in
                        (from opt in discountOptions
                         where opt.Valid
                             && (opt.IdPromotionRule.Equals(selectedRuleId)
                             || isSelectedGroup && opt.IdPromotion == selectedPromotionId)
                         select opt).ToList())
                    {
                        discountOption.Valid = false;
                    }
                }
                // New lists holding only the valid options are assigned through the ref
                // parameters, so the caller's variables point to the filtered lists.
                dueOptions =
                    (from opt in dueOptions where opt.Valid select opt).ToList();
                discountOptions =
                    (from opt in discountOptions where opt.Valid select opt).ToList();
            }
        }
        /// <summary>
        /// Saves the header, the lines and the line promotions, and updates the visit, all in one
        /// transaction. Returns false with texts in orderHeader.Errors when a check or save fails.
        /// </summary>
        public static bool OrderSave(OrderHeader orderHeader, SqliteTransaction transaction = null)
        {
            SqliteTransaction localTransaction = null;
            bool save = true;
            // Without a caller transaction, a local one is opened and then committed or rolled
            // back in the finally block. A passed-in transaction is left for the caller to finish.
            if (transaction == null)
            {
                localTransaction = SfaDb.BeginTransaction();
            }
            else
            {
                localTransaction = transaction;
            }
            try
            {
                orderHeader.Messages.Clear();
                orderHeader.Errors.Clear();
                // The credit-risk check runs only for open orders whose customer is not the
                // agent's own id. Disallow adds a text to Messages only and leaves save unchanged.
                if ((orderHeader.IdOrderStatus == OrderStatuses.Open)
                    && (orderHeader.IdCustomer != MobileLibrary.Utils.SfaAgentId))
                {
                    switch (CUS.Customer.CheckCustomerRisk(orderHeader.IdCustomer.Value, orderHeader.MtTotalAmount))
                    {
                        case CUS.Customer.RiskActions.Disallow:
                            orderHeader.Messages.Add("Превышен кредитный лимит клиента");
                            break;
                        case CUS.Customer.RiskActions.Warning:
                            break;
                    }
                }

                {
                        {
                            // A negative net total blocks saving; the status derivation and every
                            // save below are skipped.
                            if (orderHeader.MtNetAmount < 0)
                            {
                                save = false;
                                orderHeader.Errors.Add(
                                    "Siparişin tutarı sıfırdan küçük olamaz, lütfen fazla iadeleri 'Belgeli İade' ekranını kullanarak girin!");
                            }
                            else
                            {
                                // Tax is summed per tax rate over valid lines. Example: lines at
                                // 18% with tax +5 and −8 give −3, which blocks the save with an
                                // error naming the rounded rate.
                                var taxGroups = (from e in orderHeader.OrderDetails.Where(e => e.Valid)
                                    group e by e.MtTaxRate
                                    into grp
                                    select new {SumTax = grp.Sum(o => o.MtTaxAmount), grp.Key}).ToList();
                                foreach (var taxGroup in taxGroups)
                                {
                                    if (taxGroup.SumTax < 0)
                                    {
                                        save = false;
                                        orderHeader.Errors.Add("%" + Math.Round(taxGroup.Key, 0) +
                                                               " KDV sıfırdan küçük hesaplanıyor, lütfen bu KDV'deki iadeleri 'Belgeli İade' ekranını kullanarak girin!");
                                    }
                                }
                            }
                            // Status is derived from line quantities except for cancelled orders,
                            // whose status is kept.
                            if (save && (orderHeader.IdOrderStatus != OrderStatuses.Cancelled))
                            {
                                // Each flag starts true, and any valid line that contradicts it
                                // clears it; the first flag still set, in the order below, decides
                                // the status.
                                bool tmpOpen = true, tmpInvoiced = true, tmpWayBilled = true, tmpShipping = true,
                                    tmpPartShipping = true;
                                foreach (OrderDetail orderDetailSet in
                                    (from e in orderHeader.OrderDetails where e.Valid select e).ToList())
                                {
                                    if (((orderDetailSet.MtQuantityShipped > 0)))
                                    {
                                        tmpOpen = false;
                                        if (((orderDetailSet.MtQuantity != orderDetailSet.MtQuantityShipped)))
                                        {
                                            tmpWayBilled = false;
                                            tmpInvoiced = false;
                                            tmpShipping = false;
                                        }
                                        if ((((orderDetailSet.MtQuantityBilled > 0))))
                                        {
                                            tmpWayBilled = false;
                                            if (((orderDetailSet.MtQuantity != orderDetailSet.MtQuantityBilled)))
                                            {
                                                tmpInvoiced = false;
                                            }
                                        }
                                        else
                                        {
                                            tmpInvoiced = false;
                                        }
                                    }
                                    else
                                    {
                                        tmpShipping = false;
                                        tmpWayBilled = false;
                                        tmpInvoiced = false;
                                    }
                                }
                                // Example: one line fully shipped and billed plus one unshipped
                                // line clears Open through the first line and Invoiced, WayBilled
                                // and Shipped through the second, giving PartiallyShipped. With no
                                // valid lines, Open stays set.
                                if (tmpOpen)
                                {
                                    orderHeader.IdOrderStatus = OrderStatuses.Open;
                                }
                                else if (tmpInvoiced)
                                {
                                    orderHeader.IdOrderStatus = OrderStatuses.Invoiced;
                                }
                                else if (tmpWayBilled)
                                {
                                    orderHeader.IdOrderStatus = OrderStatuses.WayBilled;
                                }
                                else if (tmpShipping)
                                {
                                    orderHeader.IdOrderStatus = OrderStatuses.Shipped;
                                }
                                else if (tmpPartShipping)
                                {
                                    orderHeader.IdOrderStatus = OrderStatuses.PartiallyShipped;
                                }
                            }
                             if (save)
                             {
                              // The route id parameter is stamped on the header just before it is
                              // saved.
                              orderHeader.IdRoute = APP.Parameter.GetInstance("ID_ROUTE").MtValue;
                              if (!orderHeader.Save(localTransaction))
                              {
                                  save = false;
                              }
                             }
                             {
                            if (save)
                            {
                                // Valid lines are renumbered 1, 2, 3… with no gaps, and invalid
                                // ones get 0. Every line receives the header's id, including new
                                // ones after the header save.
                                Int64 seq = 0;
                                foreach (OrderDetail orderDetail in orderHeader.OrderDetails)
                                {
                                    orderDetail.IdOrder = orderHeader.IdOrder;
                                    if (orderDetail.Valid)
                                    {
                                        seq++;
                                        orderDetail.MtSequence = Convert.ToInt16(seq);
                                    }
                                    else
                                    {
                                        orderDetail.MtSequence = 0;
                                    }
                                    // Invalid lines are written only if they already have an id,
                                    // so a stored line gets its invalid state persisted while a
                                    // new invalid line is never inserted.
                                    if (save && (orderDetail.IdOrderDetail.HasValue || orderDetail.Valid))
                                    {
                                        if (orderDetail.Save(localTransaction))
                                        {
                                            foreach (OrderDetailPromo orderDetailPromo in orderDetail.Promotions)
                                            {
                                                orderDetailPromo.IdOrderDetail = orderDetail.IdOrderDetail;
                                                // Each promotion is linked to its line's id after
                                                // the line is saved. The first failure copies its
                                                // errors to the header and stops saving that line's
                                                // promotions.
                                                if (!orderDetailPromo.Save(localTransaction))
                                                {
                                                    save = false;
                                                    foreach (string error in orderDetailPromo.Errors)
                                                    {
                                                        orderHeader.Errors.Add(error);
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            save = false;
                                            foreach (string error in orderDetail.Errors)
                                            {
                                                orderHeader.Errors.Add(error);
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            // Orders of type "A" leave the visit untouched. Open orders add only
                            // the change since the previous total, so resaving an order does not
                            // count it twice, while cancelled orders remove their full total.
                            if (save && orderHeader.DsOrderType != "A")
                            {
                                if ((orderHeader.IdOrderStatus == OrderStatuses.Open))
                                {
                                    UIFacade.Visit.MtOrder += (orderHeader.MtTotalAmount - orderHeader.MtTotalAmountPrevious);
                                }
                                else if ((orderHeader.IdOrderStatus == OrderStatuses.Cancelled))
                                {
                                    UIFacade.Visit.MtOrder -= (orderHeader.MtTotalAmount);
                                }
                                if (!UIFacade.Visit.Save(localTransaction))
                                {
                                    save = false;
                                    orderHeader.Errors.Add("Ziyaret kaydı güncellenemedi");
                                }
                            }
                            
                                }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception turns into an error text and save = false, so a locally owned
                // transaction is rolled back.
                save = false;
                orderHeader.Errors.Add(e.Message);
            }
            finally
            {
                // Only the transaction this method opened is finished and disposed here.
                if (transaction == null)
                {
                    if (save)
                    {
                        localTransaction.Commit();
                    }
                    else
                    {
                        localTransaction.Rollback();
                    }
                    localTransaction.Dispose();
                }
            }
            return save;
        }

        /// <summary>
        /// Entry point for recalculating an order: applies promotions, then turns mandatory
        /// free-product options into free-of-charge lines with their deposits. Processed options
        /// are removed from the caller's freeProductOptions.
        /// </summary>
        public static void CalculateOrders(List<Promotion> promotions, bool blnAgentCanChoosePromo, List<OrderDetail> orderDetails, List<PromoFreeProductOptions> freeProductOptions, List<PromoDueOptions> dueOptions, List<PromoDiscountOptions> discountOptions, List<PromoSelectedOptions> selectedOptions)
        {
            // The parameters are passed by ref, so the filtered due and discount lists from
            // ApplyPromotion replace only this method's own variables.
            ApplyPromotion(promotions, blnAgentCanChoosePromo, ref orderDetails, ref freeProductOptions,
                ref dueOptions, ref discountOptions, ref selectedOptions);
            // Only valid options with a concrete product, no choice involved and Mandatory mode
            // are added automatically; group rewards and optional ones stay for the agent to pick.
            foreach (PromoFreeProductOptions freeProductOption in
                (from k in freeProductOptions
                 where k.Valid
                     && k.IdProduct != null && !k.FlOptional
                     && k.ApplicationMode == ApplicationModes.Mandatory
                 select k).ToList())
            {
                var product = Product.GetInstanceWithStocks(freeProductOption.IdProduct.Value, freeProductOption.IdUnit);
                // A line is added only when stock is positive or the product is a given service;
                // services take the full offered quantity.
                if ((product.MtStock > 0 || product.ProductType == ProductTypes.ServiceGiven))
                {
                    OrderDetail freeOrderDetail = OrderDetail.GetInstance();
                    freeOrderDetail.DsProcessNo = Guid.NewGuid().ToString();
                    freeOrderDetail.MtSequence = Convert.ToInt16(orderDetails.Count + 1);
                    freeOrderDetail.IdProduct = product.IdProduct;
                    freeOrderDetail.IdUnit = freeProductOption.IdUnit;
                    freeOrderDetail.IdOrderDetailStatus = OrderStatuses.Open;
                    freeOrderDetail.IdOrderDetailType = OrderDetailTypes.FreeOfCharge;
                    freeOrderDetail.DsOrderDetailType = MobileLibrary.Localization.ORD.FreeOfCharge();
                    freeOrderDetail.IdProductType = product.ProductType;
                    freeOrderDetail.DsProduct = product.DsProduct;
                    freeOrderDetail.DsProductNo = product.DsProductNo;
                    if (product.ProductType != ProductTypes.ServiceGiven)
                    {
                        // Stocked products are capped at the stock figure. For example, 5 offered
                        // with a stock of 3 gives 3.
                        if (product.MtStock > freeProductOption.MtQuantity)
                        {
                            freeOrderDetail.MtQuantity = freeProductOption.MtQuantity;
                        }
                        else
                        {
                            freeOrderDetail.MtQuantity = product.MtStock;
                        }
                    }
                    else
                    {
                        freeOrderDetail.MtQuantity = freeProductOption.MtQuantity;
                    }
                    // The quantity in the smallest unit is derived from the chosen unit's
                    // multiplier. Example: 3 of a unit with multiplier 12 gives 36. First throws
                    // if the product lacks that unit.
                    freeOrderDetail.MtQuantitySmall = freeOrderDetail.MtQuantity *
                                                      product.Units.First(k => k.IdUnit == freeOrderDetail.IdUnit).
                                                          MtMultiplier;
                    freeOrderDetail.MtQuantityShipped = 0;
                    freeOrderDetail.MtQuantityBilled = 0;
                    // .Value throws when the unit has no price.
                    freeOrderDetail.MtPriceUnit =
                        product.Units.First(k => k.IdUnit == freeOrderDetail.IdUnit).MtPrice.Value;
                    freeOrderDetail.MtPriceGross = freeOrderDetail.MtPriceUnit * freeOrderDetail.MtQuantity;
                    freeOrderDetail.MtTaxRate = product.MtVatRate;
                    freeOrderDetail.MtDiscountSellWinRate = 0;
                    freeOrderDetail.MtDiscountGiroBonusRate = 0;
                    freeOrderDetail.MtDiscountCustomerRate = 0;
                    freeOrderDetail.MtDiscountCustomerAmount = 0;
                    freeOrderDetail.MtDiscountCustomerCoShare = 0;
                    // A priced free line is discounted in full: the whole gross amount counts as
                    // promotion discount, so net and tax are 0.
                    if (freeOrderDetail.MtPriceGross > 0)
                    {
                        freeOrderDetail.MtDiscountPromotion = freeOrderDetail.MtPriceGross;
                        freeOrderDetail.MtDiscountTotal = freeOrderDetail.MtPriceGross;
                        freeOrderDetail.MtPriceNet = 0;
                        freeOrderDetail.MtTaxAmount = 0;
                    }
                    else
                    {
                        // With a gross of 0 or less, the customer discount is applied instead.
                        // Example: gross 0 gives a discount amount of 0, and net and tax of 0.
                        freeOrderDetail.MtDiscountCustomerRate =
                            CUS.Customer.RetrieveCustomerDiscount(promotions, product).MtDiscount;
                        freeOrderDetail.MtDiscountCustomerAmount = Math.Round(freeOrderDetail.MtPriceGross *
                                                                              freeOrderDetail.MtDiscountCustomerRate /
                                                                              100, 2);
                        freeOrderDetail.MtDiscountPromotion = 0;
                        freeOrderDetail.MtDiscountTotal = freeOrderDetail.MtDiscountCustomerAmount;
                        freeOrderDetail.MtPriceNet = freeOrderDetail.MtPriceGross - freeOrderDetail.MtDiscountTotal;
                        freeOrderDetail.MtTaxAmount = freeOrderDetail.MtPriceNet * freeOrderDetail.MtTaxRate / 100;
                    }
                    freeOrderDetail.Valid = true;
                    OrderDetailPromo promo = OrderDetailPromo.GetInstance();
                    promo.IdPromotion = freeProductOption.IdPromotion;
                    promo.IdPromotionRule = freeProductOption.IdPromotionRule;
                    promo.IdPromotionReward = freeProductOption.IdPromotionReward;
                    // A priced line records a 100% rate and the full gross as the amount;
                    // otherwise both are 0.
                    if (freeOrderDetail.MtPriceGross > 0)
                    {
                        promo.MtPromotionRate = 100;
                        promo.MtPromotionAmount = freeOrderDetail.MtPriceGross;
                    }
                    else
                    {
                        promo.MtPromotionRate = 0;
                        promo.MtPromotionAmount = 0;
                    }
                    promo.MtMaxDiscountRate = 100;
                    promo.MtCompanyShare = freeProductOption.MtCompanyShare;
                    promo.FlFree = true;
                    promo.Valid = true;
                    freeOrderDetail.Promotions.Add(promo);
                    orderDetails.Add(freeOrderDetail);
                    // Deposits are added for the whole free quantity, as a change from 0.
                    CalculateDeposits(0, freeOrderDetail.MtQuantity, product, ref orderDetails);
                }
                // Marked as used whether or not a line was added, so out-of-stock mandatory
                // options also leave the list.
                freeProductOption.Valid = false;
            }
            // Only the still-valid options are passed to ReplaceAllExistingItems on the caller's
            // list, so auto-added and hidden options drop out of what the agent sees.
            freeProductOptions.ReplaceAllExistingItems((from k in freeProductOptions where k.Valid select k).ToList());
        }
    }
}
