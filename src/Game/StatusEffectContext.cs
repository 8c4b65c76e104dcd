/*
 * Computes a stat's value, or whether a status effect is present, by folding over the status
 * effects gathered from a set of sources and then from any chain of parent contexts. Data owners
 * registered through the constructors or AddDataOwner expand into a cached source list, which is
 * rebuilt only when marked dirty. Each query walks that list and fills pooled temporary lists from
 * instance and data sources. It hands these lists to StatusEffectUtility and threads the running
 * value on, so local sources apply before the parent's. The many overloads only supply defaults
 * and funnel into one worker per kind of query.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
    public class StatusEffectContext
    {
        /// <summary>
        /// These pools are static and shared by every context. Each query pops a list, fills it,
        /// and its finally block clears it and pushes it back, so lists are reused across queries
        /// rather than allocated each time.
        /// </summary>
        private static Stack<List<StatusEffectInstance>> s_effectInstanceBufferPool = new Stack<List<StatusEffectInstance>>();
        private static Stack<List<StatusEffectGameData>> s_effectDataBufferPool = new Stack<List<StatusEffectGameData>>();

        /// <summary>
        /// While true, CalculateValueForStat returns its input unchanged; the attack calculation
        /// and the HasStatusEffect queries do not check it.
        /// </summary>
        public static bool IgnoreStatusEffectStatModification = false;

        /// <summary>
        /// Consulted after this context's own sources, and recursively up the chain, so the child
        /// is always applied first.
        /// </summary>
        public readonly StatusEffectContext  ParentContext;

        /// <summary>
        /// Set by AddDataOwner and cleared by RebuildAllSourcesList. Nothing else marks
        /// m_allSources stale, so the list reflects the owners' sources as of the last rebuild.
        /// </summary>
        private bool                         m_allSourcesDirty = false;
        /// <summary>
        /// Owners registered on this context; each one expands into its sources through
        /// GetAllSources.
        /// </summary>
        private List<IStatusEffectContextSource> m_dataOwners = new List<IStatusEffectContextSource>();
        /// <summary>
        /// Flattened cache of every owner's sources, which all query loops iterate.
        /// </summary>
        private List<IStatusEffectContextSource> m_allSources = new List<IStatusEffectContextSource>();

        /// <summary>
        /// With no owners and no parent, every query returns its input value, or false, until
        /// owners are added.
        /// </summary>
        public StatusEffectContext()
        {

        }

        public StatusEffectContext(IStatusEffectContextSource dataOwner)
        {
            ParentContext = null;

            AddDataOwner(dataOwner);
        }

        public StatusEffectContext(StatusEffectContext parentContext)
        {
            ParentContext = parentContext;
        }

        public StatusEffectContext(StatusEffectContext parentContext, IStatusEffectContextSource dataOwner)
        {
            ParentContext = parentContext;
            AddDataOwner(dataOwner);
        }

        /// <summary>
        /// The child starts with no owners, so its queries fall straight through to this context
        /// until owners are added to the child.
        /// </summary>
        public StatusEffectContext CreateChild()
        {
            return new StatusEffectContext(this);
        }

        public void AddDataOwner(IStatusEffectContextSource dataOwner)
        {
            m_dataOwners.Add(dataOwner);
            m_allSourcesDirty = true;
        }

        private static List<StatusEffectInstance> GetEffectInstanceBuffer()
        {
            if (s_effectInstanceBufferPool.Count > 0)
            {
                // Reuse a previously freed list if one exists; otherwise allocate a new list,
                // which joins the pool once it is freed.
                return s_effectInstanceBufferPool.Pop();
            }
            else
            {
                return new List<StatusEffectInstance>();
            }
        }

        private static void FreeEffectInstanceBuffer(List<StatusEffectInstance> buffer)
        {
            // Cleared before pooling so the next user starts empty and the pooled list holds no
            // references to effects.
            buffer.Clear();
            s_effectInstanceBufferPool.Push(buffer);
        }

        private static List<StatusEffectGameData> GetEffectDataBuffer()
        {
            if (s_effectDataBufferPool.Count > 0)
            {
                return s_effectDataBufferPool.Pop();
            }
            else
            {
                return new List<StatusEffectGameData>();
            }
        }

        private static void FreeEffectDataBuffer(List<StatusEffectGameData> buffer)
        {
            buffer.Clear();
            s_effectDataBufferPool.Push(buffer);
        }

        private void TryRebuildAllSourcesList()
        {
            if (m_allSourcesDirty)
            {
                RebuildAllSourcesList();
            }
        }

        private void RebuildAllSourcesList()
        {
            // The cache is emptied first, then each owner's GetAllSources writes into it in owner
            // order.
            m_allSources.Clear();
            for (int i = 0; i < m_dataOwners.Count; ++i)
            {
                m_dataOwners[i].GetAllSources(m_allSources);
            }
            m_allSourcesDirty = false;
        }

        //---------------------------------------------------------------------
        #region CalculateStatValueForAttack

        public float CalculateStatValueForAttack(StatusEffectType stat, AttackBaseGameData attackData,
                                                 StatBreakdown breakdown = null)
        {
            // Float-returning overloads start from the stat's default value. Overloads that take
            // an AttackBase substitute AttackBaseGameData.Empty for a null attack, and those
            // without query parameters pass a new StatusEffectQueryParams.
            return CalculateStatValueForAttack((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), stat,
                                               (AttackBase)null, attackData, new StatusEffectQueryParams(), breakdown);
        }
        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, StatusEffectType stat, 
                                                  AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack(value, stat, (AttackBase)null, attackData, new StatusEffectQueryParams(), breakdown);
        }

        public float CalculateStatValueForAttack(StatusEffectType stat, AttackBaseGameData attackData,
                                                 StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), stat,
                                               (AttackBase)null, attackData, queryParams, breakdown);
        }

        public float CalculateStatValueForAttack(StatusEffectType stat, AttackBase attack, 
                                                 StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), stat, 
                attack, (attack == null) ? AttackBaseGameData.Empty : attack.AttackData, new StatusEffectQueryParams(), breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, StatusEffectType stat,
                                                  AttackBase attack, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack(value, stat, attack, (attack == null) ? AttackBaseGameData.Empty : attack.AttackData,
                                               new StatusEffectQueryParams(), breakdown);
        }

        public float CalculateStatValueForAttack(StatusEffectType stat, AttackBase attack,
                                                 StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), stat,
                attack, (attack == null) ? AttackBaseGameData.Empty : attack.AttackData, queryParams, breakdown);
        }

        public float CalculateStatValueForAttack(StatusEffectType stat, AttackBase attack, 
                                                 AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), stat,
                attack, attackData, new StatusEffectQueryParams(), breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, StatusEffectType stat, 
                                                  AttackBase attack, AttackBaseGameData attackData, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack(value, stat, attack, attackData, new StatusEffectQueryParams(), breakdown);
        }

        public float CalculateStatValueForAttack(StatusEffectType stat, AttackBase attack, 
                                                 AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return CalculateStatValueForAttack((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), stat,
                attack, attackData, queryParams, breakdown);
        }

        public AdjustedValue CalculateStatValueForAttack(AdjustedValue value, StatusEffectType stat,
            AttackBase attack, AttackBaseGameData attackData, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)

        {
            // Only stats flagged as using the attack filter may be computed here; any other stat
            // throws, and callers must use CalculateValueForStat for it.
            if (!StatusEffectManager.DoesStatusEffectTypeUseParameter(stat, StatusEffectDataType.UsesAttackFilter))
            {
                throw new System.InvalidOperationException("Status Effect '" + stat + 
                    "' does not use the AttackFilter value but is being checked through CalculateStatValueForAttack. Use CalculateValueForStat.");
            }

            // The attack and its data go into queryParams so StatusEffectUtility can filter
            // effects by them; the same params are then passed on to the parent.
            queryParams.FilterAttack = attack;
            queryParams.FilterAttackData = attackData;

            // Rebuilds the cached source list only if an owner was added since the last rebuild.
            TryRebuildAllSourcesList();
            for (int i = 0; i < m_allSources.Count; ++i)
            {
                IStatusEffectContextSource currSource = m_allSources[i];

                // A source may implement both interfaces. In that case its instance effects are
                // applied first and its data effects second, and each step takes the previous
                // result as input.
                var instanceSrc = currSource as IStatusEffectContextInstanceSource;
                var dataSrc = currSource as IStatusEffectContextDataSource;

                // Instance sources must be MonoBehaviours or this cast throws. Unity's overloaded
                // comparison makes a destroyed component equal to null, so its effects are
                // skipped.
                if (instanceSrc != null && ((MonoBehaviour)instanceSrc) != null)
                {
                    var statusEffects = GetEffectInstanceBuffer();
                    try
                    {
                        instanceSrc.GetContextStatusEffects(statusEffects);
                        // The running value is threaded through. It starts at the caller's value,
                        // each source's effects adjust it in turn, and the result becomes the
                        // input for the next source and finally for the parent.
                        value = StatusEffectUtility.CalculateValueForStat(value, stat, statusEffects, queryParams, breakdown);
                    }
                    finally
                    {
                        // Runs even if the utility throws, so the buffer always returns to the
                        // pool.
                        FreeEffectInstanceBuffer(statusEffects);
                    }
                }

                if (dataSrc != null)
                {
                    // origin is null when the data source is not an IStatusEffectOrigin. The
                    // IDisplayName cast below throws if the source lacks that interface, so data
                    // sources queried here must implement it.
                    var origin = dataSrc as IStatusEffectOrigin;
                    var statusEffectData = GetEffectDataBuffer();
                    try
                    {
                        dataSrc.GetContextStatusEffectData(statusEffectData);
                        value = StatusEffectUtility.CalculateValueForStat(origin, value, stat, statusEffectData, queryParams, (IDisplayName)dataSrc, breakdown);
                    }
                    finally
                    {
                        FreeEffectDataBuffer(statusEffectData);
                    }
                }
            }

            if (ParentContext != null)
            {
                // The parent receives the locally adjusted value, so its effects apply on top of
                // this context's effects.
                value = ParentContext.CalculateStatValueForAttack(value, stat, attack, attackData, queryParams, breakdown);
            }

            return value;
        }

        #endregion

        //---------------------------------------------------------------------
        #region CalculateValueForStat

        public float CalculateValueForStat(StatusEffectType stat, StatBreakdown breakdown = null)
        {
            return CalculateValueForStat((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), 
                                         stat, new StatusEffectQueryParams(), breakdown);
        }

        public float CalculateValueForStat(StatusEffectType stat, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            return CalculateValueForStat((AdjustedValue)StatusEffectUtility.GetStatusEffectDefaultValue(stat), 
                                         stat, queryParams, breakdown);
        }

        public AdjustedValue CalculateValueForStat(AdjustedValue value, StatusEffectType stat, StatBreakdown breakdown = null)
        {
            return CalculateValueForStat(value, stat, new StatusEffectQueryParams(), breakdown);
        }

        public AdjustedValue CalculateValueForStat(AdjustedValue value, StatusEffectType stat, StatusEffectQueryParams queryParams, StatBreakdown breakdown = null)
        {
            // Only this worker honours the global ignore flag.
            if (IgnoreStatusEffectStatModification)
            {
                return value;
            }

            TryRebuildAllSourcesList();
            for (int i = 0; i < m_allSources.Count; ++i)
            {
                IStatusEffectContextSource currSource = m_allSources[i];

                var instanceSrc = currSource as IStatusEffectContextInstanceSource;
                var dataSrc = currSource as IStatusEffectContextDataSource;

                // Source handling matches CalculateStatValueForAttack, without the attack-filter
                // guard and with queryParams used as given.
                if (instanceSrc != null && ((MonoBehaviour)instanceSrc) != null)
                {
                    var statusEffects = GetEffectInstanceBuffer();
                    try
                    {
                        instanceSrc.GetContextStatusEffects(statusEffects);
                        value = StatusEffectUtility.CalculateValueForStat(value, stat, statusEffects, queryParams, breakdown);
                    }
                    finally
                    {
                        FreeEffectInstanceBuffer(statusEffects);
                    }
                }

                if (dataSrc != null)
                {
                    var origin = dataSrc as IStatusEffectOrigin;
                    var statusEffectData = GetEffectDataBuffer();
                    try
                    {
                        dataSrc.GetContextStatusEffectData(statusEffectData);
                        value = StatusEffectUtility.CalculateValueForStat(origin, value, stat, statusEffectData, queryParams, (IDisplayName)dataSrc, breakdown);
                    }
                    finally
                    {
                        FreeEffectDataBuffer(statusEffectData);
                    }
                }
            }

            if (ParentContext != null)
            {
                // Same chaining as the attack variant: the parent adjusts the value already
                // modified here.
                value = ParentContext.CalculateValueForStat(value, stat, queryParams, breakdown);
            }

            return value;
        }
        #endregion

        //---------------------------------------------------------------------
        #region HasStatusEffect

        public bool HasStatusEffect(StatusEffectType stat)
        {
            return HasStatusEffect(stat, new StatusEffectQueryParams());
        }

        public bool HasStatusEffect(StatusEffectType stat, StatusEffectQueryParams queryParams)
        {
            TryRebuildAllSourcesList();
            for (int i = 0; i < m_allSources.Count; ++i)
            {
                IStatusEffectContextSource currSource = m_allSources[i];

                var instanceSrc = currSource as IStatusEffectContextInstanceSource;
                var dataSrc = currSource as IStatusEffectContextDataSource;

                if (instanceSrc != null && ((MonoBehaviour)instanceSrc) != null)
                {
                    var statusEffects = GetEffectInstanceBuffer();
                    try
                    {
                        instanceSrc.GetContextStatusEffects(statusEffects);
                        // Returning from inside try still runs the finally, so the buffer goes
                        // back to the pool on an early true.
                        if (StatusEffectUtility.HasStatusEffect(stat, statusEffects, queryParams))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        FreeEffectInstanceBuffer(statusEffects);
                    }
                }

                if (dataSrc != null)
                {
                    // Unlike the calculate methods, this branch needs neither an origin nor a
                    // display name from the source.
                    var statusEffectData = GetEffectDataBuffer();
                    try
                    {
                        dataSrc.GetContextStatusEffectData(statusEffectData);
                        if (StatusEffectUtility.HasStatusEffect(stat, statusEffectData, queryParams))
                        {
                            return true;
                        }
                    }
                    finally
                    {
                        FreeEffectDataBuffer(statusEffectData);
                    }
                }
            }

            // The parent is asked only when no local source matches; with no parent the answer is
            // false.
            return (ParentContext != null) ? ParentContext.HasStatusEffect(stat, queryParams) : false;
        }

        public bool HasStatusEffectForAttack(StatusEffectType stat, AttackBaseGameData attackData)
        {
            return HasStatusEffectForAttack(stat, (AttackBase)null, attackData, new StatusEffectQueryParams());
        }

        public bool HasStatusEffectForAttack(StatusEffectType stat, AttackBase attack)
        {
            // attack must be non-null here because its AttackData is read directly; the
            // AttackBaseGameData overload passes a null attack instead.
            return HasStatusEffectForAttack(stat, attack, attack.AttackData, new StatusEffectQueryParams());
        }

        public bool HasStatusEffectForAttack(StatusEffectType stat, AttackBase attack, AttackBaseGameData attackData, StatusEffectQueryParams queryParams)
        {
            // Same attack-filter guard as CalculateStatValueForAttack; stats that don't use the
            // filter throw.
            if (!StatusEffectManager.DoesStatusEffectTypeUseParameter(stat, StatusEffectDataType.UsesAttackFilter))
            {
                throw new System.InvalidOperationException("Status Effect '" + stat +
                    "' does not use the AttackFilter value but is being checked through CalculateStatValueForAttack. Use CalculateValueForStat.");
            }

            // Once the attack filter is filled in, the check is the ordinary HasStatusEffect walk,
            // parent contexts included.
            queryParams.FilterAttack = attack;
            queryParams.FilterAttackData = attackData;
            return HasStatusEffect(stat, queryParams);
        }
        #endregion
    }
}
