/*
 * Runs a multi-step signature capture over a device command queue. Start enqueues the signature
 * request, and each response handed to ProcessResponseFromDevice enqueues the next query: first
 * the size, then the block count, then one request per block. Block responses fill Blocks by slot,
 * and SignatureObtained is raised when no slot is empty. GetObtainedSignature then joins the
 * blocks in order. Block responses rely on the array created by the count response, so that
 * response must be processed first.
 */
using RBA_SDK;
using System;
using System.Linq;

namespace GalvaTix
{
    class SignatureCapture
    {
        private RaldaRio.CommandManager CmdManager { get; set; }

        private string FormName { get; set; }

        private string PromptIndex { get; set; }

        private string[] Blocks { get; set; }

        private int TotalBlocks { get; set; }

        public class ErrorEventArgs
        {
            public string ErrorMessage { get; private set; }

            public ErrorEventArgs(string errorMessage)
            {
                ErrorMessage = errorMessage;
            }
        }
        public delegate void ErrorEventHandler(object sender, ErrorEventArgs eventArgs);

        public event EventHandler SignatureObtained;

        public event ErrorEventHandler Error;

        public SignatureCapture(RaldaRio.CommandManager cmdManager, string formName, string promptIndex = "165")
        {
            CmdManager = cmdManager;
            FormName = formName;
            PromptIndex = promptIndex;
        }

        public void Start()
        {
            CmdManager.EnqueueRequest(new RaldaRio.Commands.SignatureRequest(PromptIndex, FormName));
        }

        private void RequestSignatureSize()
        {
            CmdManager.EnqueueRequest(new RaldaRio.Commands.SignatureData(RaldaRio.VariableId.SIGNATURE_BYTES));
        }

        private void RequestSignatureBlocksCount()
        {
            CmdManager.EnqueueRequest(new RaldaRio.Commands.SignatureData(RaldaRio.VariableId.SIGNATURE_BLOCKS));
        }

        private void RequestSignatureBlock(int blockIndex)
        {
            // Block variables exist only as SIGNATURE_BLOCK_1 to SIGNATURE_BLOCK_10, so index 9 is
            // the last. A larger device count throws here partway through the loop, after the
            // earlier block requests are already enqueued.
            if (blockIndex > 9)
            {
                throw new ArgumentOutOfRangeException("blockIndex", $"The requested SIGNATURE_BLOCK_{blockIndex + 1} doesn't exist, the block count goes only up to 10");
            }

            // The zero-based index maps to the one-based enum name, e.g. index 0 parses
            // "SIGNATURE_BLOCK_1".
            CmdManager.EnqueueRequest(new RaldaRio.Commands.SignatureData((RaldaRio.VariableId)Enum.Parse(typeof(RaldaRio.VariableId), $"SIGNATURE_BLOCK_{blockIndex + 1}")));
        }

        public void ProcessResponseFromDevice(RaldaRio.Commands.Command deviceResponse)
        {
            if (deviceResponse.IsSignatureReadyResponse())
            {
                string signatureStatusCode = deviceResponse.GetResponseParameterValue(PARAMETER_ID.P131_SUPPLEMENTARY_DATA);
                // Status "0" continues with the size query. Status "1" raises SignatureObtained at
                // once without fetching blocks, so GetObtainedSignature returns empty if no blocks
                // were fetched earlier. Any other code goes to Error.
                switch (signatureStatusCode)
                {
                    case "0": RequestSignatureSize();
                        break;
                    case "1": SignatureObtained?.Invoke(this, EventArgs.Empty);
                        break;
                    default: Error?.Invoke(this, new ErrorEventArgs(string.Format("Failed to initiate signature capture, error code '{0}'", signatureStatusCode)));
                        break;
                }
            }
            else if (deviceResponse.IsGetSignatureSizeVariableResponse())
            {
                deviceResponse.GetResponseParameterValueInt(PARAMETER_ID.E_VARIABLE_VALUE);
                // Only the block count decides how many blocks are fetched.
                RequestSignatureBlocksCount();
            }
            else if (deviceResponse.IsGetSignatureBlocksVariableResponse())
            {
                TotalBlocks = deviceResponse.GetResponseParameterValueInt(PARAMETER_ID.E_VARIABLE_VALUE);
                // A new array of nulls drops earlier blocks, and each null marks a block still
                // outstanding. With a count of zero, no requests are sent and no event follows.
                Blocks = new string[TotalBlocks];
                for (int blockIndex = 0; blockIndex < TotalBlocks; blockIndex++)
                {
                    RequestSignatureBlock(blockIndex);
                }
            }
            else if (deviceResponse.IsSignatureBlockResponse())
            {
                // Block variable IDs are offset by 700, so ID 703 fills slot 3.
                int blockIndex = deviceResponse.GetResponseParameterValueInt(PARAMETER_ID.VARIABLE_ID) - 700;
                if (blockIndex >= TotalBlocks)
                {
                    throw new ArgumentOutOfRangeException(string.Format("The index value of the signature block '{0}' is out of range", blockIndex));
                }
                Blocks[blockIndex] = deviceResponse.GetResponseParameterValue(PARAMETER_ID.E_VARIABLE_VALUE);
                // Blocks may arrive in any order, so the event fires on whichever response fills
                // the last empty slot.
                if (Blocks.All(block => block != null) && SignatureObtained != null)
                {
                    SignatureObtained(this, EventArgs.Empty);
                }
            }
        }

        public string GetObtainedSignature()
        {
            // Returns an empty string before any block count was received, and null while blocks
            // are still outstanding.
            if (Blocks == null)
            {
                return string.Empty;
            }
            if (!Blocks.All(block => block != null))
            {
                return null;
            }
            return string.Join("", Blocks);
        }
    }
}
