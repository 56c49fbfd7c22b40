/*
 * Keyed store of IConfig objects of one type, built on the VData reload cycle. When no update is
 * running, Add writes straight into the live dictionary. During a reload, writes go into a fresh
 * dictionary, which EndUpdate then swaps in. Until that swap, Get, Exists and GetAll keep serving
 * the old set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Push.Core
{
    public class VConfig<TConfig> : VData where TConfig : IConfig
    {
        private ConcurrentDictionary<string, TConfig> hashCfgs = new ConcurrentDictionary<string, TConfig>();
        private ConcurrentDictionary<string, TConfig> hashUpdate = null;

        public VConfig(IVDataProvider provider) : base(provider) { }

        public override string Name
        {
            get { return typeof(TConfig).Name; }
        }

        public void Add(string key, TConfig cfg)
        {
            // Numbers entries in the order they are added to the dictionary being filled: the
            // third config added gets SortIndex 3, and GetAll sorts by this value.
            cfg.SortIndex = UpdateData.Count + 1;

            string keyClc = CalcHashKey(key);

            bool success = UpdateData.TryAdd(keyClc, cfg);
            // A key that is already present, after the prefix is added, is rejected with a
            // WarnException rather than overwritten.
            if (!success) throw new WarnException(1090003, string.Format(R.G(109002001, ""), keyClc));
        }

        public bool Remove(string key)
        {
            string keyClc = CalcHashKey(key);

            bool success = UpdateData.TryRemove(keyClc, out var tmpCfg);
            return success;
        }

        public void Clear()
        {
            UpdateData.Clear();
        }

        /// <summary>
        /// Example: for a TConfig named MailCfg, key "smtp" becomes "MailCfg.smtp", while a null or
        /// empty key becomes plain "MailCfg".
        /// </summary>
        protected string CalcHashKey(string key)
        {
            string clsName = typeof(TConfig).Name;
            if (!string.IsNullOrEmpty(key)) return clsName + "." + key;
            else return clsName;
        }

        /// <summary>
        /// Routes writes: while IsUpdate is true, Add, Remove and Clear act on the pending
        /// dictionary; otherwise they act on the live one.
        /// </summary>
        protected ConcurrentDictionary<string, TConfig> UpdateData
        {
            get { return IsUpdate() ? hashUpdate : hashCfgs; }
        }

        protected override void BeginUpdate()
        {
            base.BeginUpdate();
            hashUpdate = new ConcurrentDictionary<string, TConfig>();
        }

        protected override void EndUpdate()
        {
            base.EndUpdate();
            // Publishes the pending dictionary atomically as the live one; readers already holding
            // the old reference keep reading the old data.
            Interlocked.Exchange(ref hashCfgs, hashUpdate);
            Interlocked.Exchange(ref hashUpdate, null);
        }

        public TConfig Get(string key)
        {
            string keyClc = CalcHashKey(key);

            bool success = hashCfgs.TryGetValue(keyClc, out var cfg);
            if (!success)
            {
                throw new WarnException(1090004, string.Format(R.G(109002002, ""), keyClc));
            }

            return cfg;
        }

        public TConfig[] GetAll()
        {
            var list = new List<TConfig>();
            list.AddRange(hashCfgs.Values);
            list.Sort((TConfig x, TConfig y) => { return x.SortIndex.CompareTo(y.SortIndex); });
            return list.ToArray();
        }

        public bool Exists(string key)
        {
            string keyClc = CalcHashKey(key);
            return hashCfgs.ContainsKey(keyClc);
        }
    }
}
