/*
 * Checks and writes field selection values onto documents, post-scan documents and capture cards.
 * Callers fill the keyed collections (Snapshots, NewLiterals, Baselines, Unchanged,
 * DefinitionTokens, CaptureBaselines) and set Definitions and EffectiveValues. Each write path
 * first runs ValidateForWrite, which locks the fields, reloads them and rejects stale
 * configuration or choices with a Conflict. The document paths also compare each stored value with
 * its baseline just before writing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects;
namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
        public sealed class FieldSelectionWritePlan
        {
                /// <summary>
                /// Must be set before ValidateForWrite runs with any Snapshots. Every field in it
                /// with a DocTypeId must share the same one.
                /// </summary>
                internal DocTypeFieldCollection Definitions { get; set; }
                internal IDictionary<Guid,string> EffectiveValues { get; set; }
                /// <summary>
                /// Does nothing when Snapshots is empty, so an empty plan never locks or reloads
                /// fields.
                /// </summary>
                public void ValidateForWrite()
                {
                        if(Snapshots.Count == 0)
                                return;
                        // The ids are taken from Definitions before the lock-and-reload call, and
                        // they are the only fields kept by the filter below.
                        var entryListIds=new HashSet<Guid>(Definitions.Cast<DocTypeField>().Where(field=>field.Id.HasValue).Select(field=>field.Id.Value));
                        Definitions.LockAndReloadForFieldSelectionUpdate(Snapshots.Keys);
                        // Single throws if the definitions carry no DocTypeId or more than one
                        // distinct DocTypeId.
                        var ownerDocTypeId=Definitions.Cast<DocTypeField>().Select(field=>field.DocTypeId).Where(id=>id.HasValue).Select(id=>id.Value).Distinct().Single();
                        var lockedEntryLists=new DocTypeFieldCollection();
                        lockedEntryLists.LoadByDocTypeIdAndFieldType(ownerDocTypeId,DocTypeFieldType.All,DocTypeFieldLineItemType.NonLineItem);
                        // With no ids, the filter "1=0" matches no rows, so every DefinitionTokens
                        // entry then fails. Otherwise each id is written in "D" form as a quoted
                        // string and compared with Id converted to text.
                        lockedEntryLists.Filter=entryListIds.Count==0?"1=0":$"Convert({ SQLHelper.DataViewExpression.EscapeColumnName("Id") }, 'System.String') IN ({ string.Join(",",entryListIds.Select(id=>"'"+id.ToString("D")+"'")) })";
                        bool allow=new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings().AllowMultipleSelectionDropDownLists;
                        foreach(var pair in DefinitionTokens)
                        {
                                var field=lockedEntryLists.Cast<DocTypeField>().FirstOrDefault(item=>item.Id==pair.Key);
                                // The setting is only checked inside this loop, so it rejects
                                // writes only when DefinitionTokens has at least one entry.
                                if(field==null || pair.Value!=FieldSelectionApi.DefinitionToken(field) || !allow)
                                        throw new FieldSelectionApiException(pair.Key,field?.Name,"FIELD_CONFIGURATION_CHANGED","This field configuration changed. Reload the fields and try again.",HttpStatusCode.Conflict);
                        }
                        foreach(var item in NewLiterals)
                        {
                                // Each literal is validated alone, so the Conflict thrown names
                                // the exact field whose choice failed.
                                try { lockedEntryLists.ValidateImportedFieldSelectionSnapshots(new Dictionary<Guid,FieldSelectionValue>{[item.Key]=item.Value},EffectiveValues,true); }
                                catch(InvalidOperationException) { throw new FieldSelectionApiException(item.Key,string.Empty,"ENTRY_LIST_VALUE_INVALID","A new selection is no longer available in its configured choice list. Refresh the choices and try again.",HttpStatusCode.Conflict); }
                        }
                        foreach(var item in CaptureBaselines)
                        {
                                var invalid=lockedEntryLists.ValidateEntryListValues(new Dictionary<Guid,string>{[item.Key]=item.Value},EffectiveValues);
                                if(invalid.Count>0) throw new FieldSelectionApiException(item.Key,string.Empty,"FIELD_CONFIGURATION_CHANGED","The capture default or lookup choices changed. Refresh the field and try again.",HttpStatusCode.Conflict);
                        }
                }
                /// <summary>
                /// Example: values {A, B, C}, with A in Snapshots and B in Unchanged, gives {C}.
                /// </summary>
                public Dictionary<Guid,string> LegacyValuesToValidate(IDictionary<Guid,string> values)
                {
                        return values
                                .Where(pair=>!Snapshots.ContainsKey(pair.Key) && !Unchanged.Contains(pair.Key))
                                .ToDictionary(pair=>pair.Key,pair=>pair.Value);
                }
                /// <summary>
                /// When mappedDestination is true, the baseline check is skipped and snapshots are
                /// written over whatever the document holds.
                /// </summary>
                public void ApplyTo(Document document, bool mappedDestination=false)
                {
                        ValidateForWrite();
                        foreach(var item in Snapshots)
                        {
                                if(!mappedDestination)
                                        VerifyCurrent(item.Key,document.GetFieldSelectionValue(item.Key));
                                document.SetFieldSelectionSnapshot(item.Key,item.Value);
                        }
                }
                public void ApplyTo(PostScanDocument document, bool mappedDestination=false)
                {
                        ValidateForWrite();
                        foreach(var item in Snapshots)
                        {
                                if(!mappedDestination)
                                        VerifyCurrent(item.Key,document.GetFieldSelectionValue(item.Key));
                                document.SetFieldSelectionSnapshot(item.Key,item.Value);
                        }
                }
                /// <summary>
                /// A field with no baseline always passes. A field with a baseline must match both
                /// its Revision and its content.
                /// </summary>
                private void VerifyCurrent(Guid id, FieldSelectionValue current)
                {
                        FieldSelectionValue baseline;
                        if(Baselines.TryGetValue(id,out baseline) && (baseline.Revision!=current.Revision || !FieldSelectionValue.ContentEquals(baseline,current)))
                                throw new FieldSelectionConflictException();
                }
                public void VerifyBaselines(IDictionary<Guid,FieldSelectionValue> current)
                {
                        foreach(var id in Baselines.Keys)
                        {
                                FieldSelectionValue value;
                                // A field absent from current is compared against a value built by
                                // FromRaw(string.Empty, null).
                                VerifyCurrent(id,current.TryGetValue(id,out value)?value:FieldSelectionValue.FromRaw(string.Empty,null));
                        }
                }
                public void UpdateChoices(DocTypeFieldCollection fields, IDictionary<Guid,string> submitted, IDictionary<Guid,string> effective)
                {
                        // Submitted values for fields already handled by snapshots or marked
                        // unchanged are kept out of the legacy choice update.
                        fields.UpdateFieldChoicesForSubmittedValues(LegacyValuesToValidate(submitted),effective);
                        fields.UpdateFieldChoicesForSubmittedSelections(NewLiterals,effective);
                }
                public void AttachTo(QCard card)
                {
                        if(Snapshots.Count==0)
                                return;
                        // This check only runs when there are snapshots to attach. A card with
                        // empty FieldsXml then gets a BadRequest.
                        if(string.IsNullOrEmpty(card.FieldsXml))
                                throw new FieldSelectionApiException(null,string.Empty,"INVALID_CAPTURE_MODE","This capture mode does not accept field selections. Choose a capture mode with document fields.",HttpStatusCode.BadRequest);
                        ValidateForWrite();
                        card.SetFieldSelectionSnapshots(Snapshots);
                }
                /// <summary>
                /// Values to be written, keyed by field id. This set also drives locking and the
                /// document checks.
                /// </summary>
                public Dictionary<Guid,FieldSelectionValue> Snapshots { get; } = new Dictionary<Guid,FieldSelectionValue>();
                /// <summary>
                /// New choice values, each of which must still be valid in the locked field list.
                /// </summary>
                public Dictionary<Guid,FieldSelectionValue> NewLiterals { get; } = new Dictionary<Guid,FieldSelectionValue>();
                /// <summary>
                /// Expected current values. A mismatch with these raises
                /// FieldSelectionConflictException.
                /// </summary>
                internal Dictionary<Guid,FieldSelectionValue> Baselines { get; } = new Dictionary<Guid,FieldSelectionValue>();
                internal HashSet<Guid> Unchanged { get; } = new HashSet<Guid>();
                /// <summary>
                /// Expected results of FieldSelectionApi.DefinitionToken, keyed by field id.
                /// </summary>
                internal Dictionary<Guid,string> DefinitionTokens { get; } = new Dictionary<Guid,string>();
                /// <summary>
                /// String values that must still pass ValidateEntryListValues.
                /// </summary>
                internal Dictionary<Guid,string> CaptureBaselines { get; } = new Dictionary<Guid,string>();
        }
}
