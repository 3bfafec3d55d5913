/*
 * Calls the helper's private decision methods for the installer runtime-state transaction with
 * literal phases, versions and flags, and checks each result string or truth value. Phase letters,
 * version pairs and the comma-separated state list are the helper's own encodings, exercised here
 * case by case; ParsesWithStates builds a full snapshot text around a chosen state list. The last
 * test writes an applicationHost.config with a disabled redirect, restores a captured redirect
 * declaration into it, and checks that a fresh capture is equivalent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace SetupHelper.Tests
{
	/// <summary>The rules the runtime-state transaction (capture, prove, commit, rollback) rests on.</summary>
	public class RollbackRulesTests
	{
		/// <summary>
		/// Bound and requested versions default to the same value, the case in which a phase may
		/// move.
		/// </summary>
		private static string Phase(string operation, string phase, string bound = "2.0.0.0", string requested = "2.0.0.0")
		{
			return Host.Call<string>("SelectRuntimePackagePhaseAction", operation, phase, bound, requested);
		}

		[Fact]
		public void Package_phases_move_one_step_at_a_time_and_only_for_the_bound_successor()
		{
			// Each operation moves on from one phase letter only, for example prove from B and
			// commit from P, while repeating prove-base at S or unprove-base at M is accepted as
			// already done.
			Assert.Equal("transition", Phase("prove-base", "M"));
			Assert.Equal("accept", Phase("prove-base", "S"));
			Assert.Equal("transition", Phase("prove", "B"));
			Assert.Equal("reject", Phase("prove", "M"));
			Assert.Equal("transition", Phase("commit", "P"));
			Assert.Equal("reject", Phase("commit", "B"));
			Assert.Equal("transition", Phase("unprove", "P"));
			Assert.Equal("accept", Phase("unprove-base", "M"));
			Assert.Equal("reject", Phase("prove", "B", "2.0.0.0", "3.0.0.0"));
		}

		[Fact]
		public void A_rollback_attempts_both_restores_and_retires_the_captured_state_only_when_both_succeed()
		{
			List<string> steps = new List<string>();
			Func<bool> fail = () => { steps.Add("runtime"); return false; };
			Func<bool> ancillary = () => { steps.Add("ancillary"); return true; };
			Func<bool> retire = () => { steps.Add("retire"); return true; };
			// The runtime restore fails, yet the ancillary restore is still run, and retire is
			// never called.
			Assert.False(Host.Call<bool>("CompleteCompositeRuntimeRollback", fail, ancillary, retire));
			Assert.Equal(new[] { "runtime", "ancillary" }, steps);

			steps.Clear();
			Func<bool> runtime = () => { steps.Add("runtime"); return true; };
			Assert.True(Host.Call<bool>("CompleteCompositeRuntimeRollback", runtime, ancillary, retire));
			Assert.Equal(new[] { "runtime", "ancillary", "retire" }, steps);
		}

		private static bool ParsesWithStates(string states)
		{
			// Lines are the format header, a new id, phase C, two versions, the Base64 full path
			// of the Configuration Manager, three 64-character fields, and the states line.
			string snapshot = string.Join("\n", new[]
			{
				"Dravobex.ContentCentral.InstallerRuntimeState/v5", Guid.NewGuid().ToString("D"), "C", "1.0.0.0", "2.0.0.0",
				Convert.ToBase64String(Encoding.UTF8.GetBytes(Path.GetFullPath("/opt/cc/Dravobex.ContentCentral.ConfigurationManager.exe"))),
				new string('A', 64), new string('A', 64), new string('A', 64), states
			});
			return Host.Call<bool>("TryParseRuntimeStateSnapshot", snapshot, "1.0.0.0", null);
		}

		[Fact]
		public void Captured_states_pair_a_missing_unit_with_a_missing_start_mode()
		{
			// Five service states, pool state, pool auto-start, pool bitness, five start modes.
			Assert.True(ParsesWithStates("R,R,S,S,M,R,1,0,A,L,D,X,M"));
			// A missing pool (M) is valid only with auto-start 0 and bitness M.
			Assert.True(ParsesWithStates("R,R,S,S,M,M,0,M,A,L,D,X,M"));
			// The fifth service is missing, so its start mode must be M; A is refused.
			Assert.False(ParsesWithStates("R,R,S,S,M,R,1,0,A,L,D,X,A"));
			// Refused because a missing pool carries auto-start 1.
			Assert.False(ParsesWithStates("R,R,S,S,M,M,1,M,A,L,D,X,M"));
			Assert.False(ParsesWithStates("R,R,S,S,M,R,1,M,A,L,D,X,M"));
			// Twelve fields instead of thirteen are refused.
			Assert.False(ParsesWithStates("R,R,S,S,M,R,1,0,A,L,D,X"));
		}

		[Fact]
		public void An_existing_snapshot_is_reused_recovered_retired_or_rejected_by_phase()
		{
			// Arguments are phase, three versions and a flag; for example P with 3.0 requested
			// instead of 2.0 is recovered only when the flag is true and rejected otherwise.
			Assert.Equal("reuse", Host.Call<string>("SelectExistingRuntimeStateCaptureAction", "B", "2.0", "1.0", "2.0", false));
			Assert.Equal("recover", Host.Call<string>("SelectExistingRuntimeStateCaptureAction", "P", "2.0", "1.0", "3.0", true));
			Assert.Equal("reject", Host.Call<string>("SelectExistingRuntimeStateCaptureAction", "P", "2.0", "1.0", "3.0", false));
			Assert.Equal("retire", Host.Call<string>("SelectExistingRuntimeStateCaptureAction", "C", "2.0", "1.0", "3.0", true));
			Assert.Equal("retire", Host.Call<string>("SelectExistingRuntimeStateCaptureAction", "S", "2.0", "2.0", "2.0", true));
			Assert.Equal("reject", Host.Call<string>("SelectExistingRuntimeStateCaptureAction", "S", "2.0", "1.0", "2.0", true));
		}

		[Fact]
		public void A_restore_belongs_to_exactly_one_of_predecessor_or_successor()
		{
			// When both flags are true the restore belongs to neither side and is rejected.
			Assert.Equal("predecessor", Host.Call<string>("SelectRuntimeRestoreOwnership", "1.0", "2.0", "1.0", "2.0", true, false));
			Assert.Equal("reject", Host.Call<string>("SelectRuntimeRestoreOwnership", "1.0", "3.0", "1.0", "2.0", true, false));
			Assert.Equal("successor", Host.Call<string>("SelectRuntimeRestoreOwnership", "0.9", "2.0", "1.0", "2.0", false, true));
			Assert.Equal("reject", Host.Call<string>("SelectRuntimeRestoreOwnership", "1.0", "2.0", "1.0", "2.0", true, true));
		}

		[Fact]
		public void A_captured_redirect_declaration_is_put_back_into_applicationHost_config()
		{
			const string application = "Default Web Site/ContentCentral";
			string file = Path.GetTempFileName();
			try
			{
				// Captures the location element for the application, including the enabled
				// redirect and its wildcard rule.
				string captured = IisApplicationRedirectState.CaptureLocation(
					"<configuration><location path=\"Default Web Site/ContentCentral\" overrideMode=\"Allow\"><system.webServer>" +
					"<httpRedirect enabled=\"true\" destination=\"/ContentCentral/Login.aspx\"><add wildcard=\"*.htm\" destination=\"/x\" />" +
					"</httpRedirect></system.webServer></location></configuration>", application);
				File.WriteAllText(file, "<configuration><location path=\"Default Web Site/ContentCentral\"><system.webServer>" +
					"<httpRedirect enabled=\"false\" /></system.webServer></location></configuration>");

				IisApplicationRedirectState.RestoreLocation(file, application, captured);

				// Compares a fresh capture of the written file with the original capture, so the
				// disabled redirect must have been replaced.
				Assert.True(IisApplicationRedirectState.EquivalentLocations(captured,
					IisApplicationRedirectState.CaptureLocation(File.ReadAllText(file), application), application));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
