/*
 * Gathers what a card read produced (the reader's entry result or a keyed-entry response,
 * encrypted data, brand, locale, cashback and AUC details) into one object. The PAN, entry mode,
 * AID and quick-chip flag are worked out on each access from whichever entry source is set, and
 * the reader's result wins over keyed entry. ToString renders a labelled summary with the PAN
 * masked.
 */
using System;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;

namespace HalInterface
{
    public class CardData
    {
        public ResultType Result { get; set; }

        public string DeviceMessage { get; set; } = null;

        /// <summary>
        /// Reader data is used when both sources are set; with neither set, the PAN is null.
        /// </summary>
        public string Pan => CardEntryData != null ? CardEntryData.PAN : KeyedEntryResponse != null ? KeyedEntryResponse.PAN : null;

        /// <summary>
        /// A keyed response always maps to CardEntryMode.Keyed, whatever it contains; with no
        /// source at all the mode is Unknown.
        /// </summary>
        public CardEntryMode PosEntryMode => CardEntryData != null ? CardEntryData.PosEntryMode : KeyedEntryResponse != null ? CardEntryMode.Keyed : CardEntryMode.Unknown;

        /// <summary>
        /// Only the reader result carries an AID, so keyed entry yields null here.
        /// </summary>
        public string SelectedAid => CardEntryData != null ? CardEntryData.SelectedAid : null;

        public bool IsQuickChip => CardEntryData != null && CardEntryData.IsQuickChip;

        public CardEntryResult CardEntryData { get; set; }

        public KeyedData KeyedEntryResponse { get; set; } = null;

        public EncryptedData EncryptedCardData { get; set; } = null;

        public FallbackType Fallback { get; set; }

        public Brand CardBrand { get; set; }

        public Locale SelectedLocale { get; set; }

        public CardType DetectedCardType { get; set; }

        public bool PromptForCashback { get; set; } = false;

        public ServiceCodeData ServiceCode { get; set; } = null;

        public string CountryCode { get; set; } = null;

        /// <summary>
        /// This is a nullable struct, so the ToString lines read Auc.Value only after a null check.
        /// </summary>
        public AucData? Auc { get; set; } = null;

        public bool IsOfflineChipDecline { get; set; } = false;

        public bool IsOfflineChipApproval { get; set; } = false;

        public override string ToString()
        {
            // Every character except the last four becomes '*', so "1234567890" prints as
            // "******7890". A null PAN, or one of four characters or fewer, passes through
            // unmasked.
            var maskedPan = Pan != null && Pan.Length > 4 ? Pan.Substring(Pan.Length - 4).PadLeft(Pan.Length, '*') : Pan;
            // Each field gets its own labelled line, and absent sub-objects print "[null]" rather
            // than being dereferenced.
            return $"PAN                    : {maskedPan.ToQuoted()}{Environment.NewLine}"
               + $"PosEntryMode           : {PosEntryMode.ToString()}{Environment.NewLine}"
               + $"DetectedCardType       : {DetectedCardType.ToString()}{Environment.NewLine}"
               + $"SelectedAid            : {SelectedAid.ToQuoted()}{Environment.NewLine}"
               + $"CardBrand              : {CardBrand.ToString()}{Environment.NewLine}"
               + $"CountryCode            : {CountryCode.ToQuoted()}{Environment.NewLine}"
               + $"Fallback               : {Fallback.ToString()}{Environment.NewLine}"
               + $"IsContactlessEntry     : {PosEntryMode.IsContactless()}{Environment.NewLine}"
               + $"IsQuickChip            : {IsQuickChip}{Environment.NewLine}"
               + $"CardReadResult         : {(CardEntryData != null ? CardEntryData.CardReadResult.ToString() : "[null]")}{Environment.NewLine}"
               + $"KeyedEntryResponse     : {(KeyedEntryResponse != null ? KeyedEntryResponse.Result.ToString() : "[null]")}{Environment.NewLine}"
               + $"EncryptedCardData      : {EncryptedCardData.ToHash()}{Environment.NewLine}"
               + $"Encryption             : {(EncryptedCardData != null ? EncryptedCardData.Encryption.ToString() : "[null]")}{Environment.NewLine}"
               + $"SelectedLocale         : {(SelectedLocale != null ? SelectedLocale.LocaleId : "[null]")}{Environment.NewLine}"
               + $"PromptForCashback      : {PromptForCashback}{Environment.NewLine}"
               + $"AUC                    : {(Auc != null ? Auc.Value.ToString() : "[null]")}{Environment.NewLine}"
               + $"AUC.DomesticCashback   : {(Auc != null ? Auc.Value.DomesticCashbackAllowed.ToString() : "[null]")}{Environment.NewLine}"
               + $"AUC.InterntlCashback   : {(Auc != null ? Auc.Value.InternationalCashbackAllowed.ToString() : "[null]")}{Environment.NewLine}";
        }
    }
}
