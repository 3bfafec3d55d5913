/*
 * Carries the data of a retro folder file building run: ProgressInfo turns a step count and an
 * item count within the current step into one overall percentage, Result holds the counters and
 * log file paths of a run, and RetroDocument holds one document's id with its original, temporary
 * and new file paths. Only ProgressInfo has logic; the other two classes are plain property bags.
 */
using System;
using GdPicture14;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.XmlSchemas;

namespace Dravobex.ContentCentral.BusinessObjects.RetroFolderFileBuilding
{
    public class ProgressInfo
    {
        public ProgressInfo(RetroFolderFileBuildingStep currentStep, long currentStepItemsComplete,
            long currentStepTotalItems, int stepsComplete, int totalSteps)
        {
            CurrentStep = currentStep;
            CurrentStepItemsComplete = currentStepItemsComplete;
            CurrentStepTotalItems = currentStepTotalItems;
            StepsComplete = stepsComplete;
            TotalSteps = totalSteps;
        }

        public RetroFolderFileBuildingStep CurrentStep { get; set; }
        public long CurrentStepItemsComplete { get; set; }
        public long CurrentStepTotalItems { get; set; }
        public int StepsComplete { get; set; }
        public int TotalSteps { get; set; }

        public int PercentComplete { get { return CalcPercent(); } }

        /// <summary>
        /// Each finished step is worth an equal share of 100, and the current step adds that share
        /// scaled by its item fraction; with 4 steps, 1 complete and 50 of 200 items done, the
        /// share is 25 and the result is 25 + 25 × 0.25 = 31.25, returned as 31.
        /// </summary>
        private int CalcPercent()
        {
            long currentStepItemsComplete = CurrentStepItemsComplete;
            long currentStepTotalItems = CurrentStepTotalItems;
            int stepsComplete = StepsComplete;
            int totalSteps = TotalSteps;

            if (currentStepItemsComplete < 0L)
            {
                currentStepItemsComplete = 0L;
            }

            if (stepsComplete < 0)
            {
                stepsComplete = 0;
            }

            // A step with no items counts as fully done, so 0 of 0 gives a fraction of 1 instead
            // of a division by zero.
            if (currentStepTotalItems < 1L)
            {
                currentStepItemsComplete = 1L;
                currentStepTotalItems = 1L;
            }

            // No steps at all forces 1 of 1, which lands in the else branch and reports 100.
            if (totalSteps < 1)
            {
                stepsComplete = 1;
                totalSteps = 1;
            }

            if (currentStepItemsComplete > currentStepTotalItems)
            {
                currentStepItemsComplete = currentStepTotalItems;
            }

            if (stepsComplete > totalSteps)
            {
                stepsComplete = totalSteps;
            }

            float stepPercent = 100.0f / (float)totalSteps;

            float result;
            if (stepsComplete < totalSteps)
            {
                result = (stepPercent * (float)stepsComplete) +
                    (stepPercent * ((float)currentStepItemsComplete / (float)currentStepTotalItems));
            }
            else
            {
                result = 100.0f;
            }

            // Adding 0.5 before truncating rounds half up, which works because result is never
            // negative after the clamps above.
            return (int)(result + 0.5f);
        }
    }

    public class Result
    {
        public Result()
        {
        }

        public bool DidProcessComplete { get; set; }
        public long SuccessfulMoves { get; set; }
        public long RenameToTempFailed { get; set; }
        public long RenameToFinalFailed { get; set; }
        public string RenameToTempLogFilePath { get; set; }
        public string RenameToFinalLogFilePath { get; set; }
        public string ErrorLogFilePath { get; set; }
    }

    public class RetroDocument
    {
        public Guid DocumentId { get; set; }
        public string OriginalFilePath { get; set; }
        public string TempFilePath { get; set; }
        public string NewFilePath { get; set; }
    }
}
