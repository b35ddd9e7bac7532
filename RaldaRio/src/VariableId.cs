using System.Collections.Generic;
using System.Linq;

namespace RaldaRio
{
    /// <summary>
    /// Each member's numeric value is the identifier sent to the terminal, so the numbers must not
    /// be renumbered or reordered; names can change freely.
    /// </summary>
    public enum VariableId : int
    {
        //
        // User variables.
        //
        USER_VARIABLE_1 = 1,
        USER_VARIABLE_2 = 2,
        USER_VARIABLE_3 = 3,
        USER_VARIABLE_4 = 4,
        DeviceSystemInitialized = 5,

        //
        // Display layout.
        //
        SCROLLING_LINE = 104,
        /// <summary>
        /// LINE_1 through LINE_9 run 111 to 119, so line n maps to 110 + n, e.g. line 5 is 115;
        /// BOTTOM_LINE follows at 120.
        /// </summary>
        LINE_1 = 111,
        LINE_2 = 112,
        LINE_3 = 113,
        LINE_4 = 114,
        LINE_5 = 115,
        LINE_6 = 116,
        LINE_7 = 117,
        LINE_8 = 118,
        LINE_9 = 119,
        BOTTOM_LINE = 120,

        //
        // System variables.
        //
        TIME = 201,
        DATE = 202,

        //
        // Payment variables.
        //
        CLESS_TVR_USE_OTHER_INTERFACE = 207,
        CASHBACK_AMOUNT = 305,
        SERVICE_CODE_ON_DEMAND = 394,
        PAN_ON_DEMAND = 398,
        PAN = 401,
        PAYMENT_TYPE = 404,
        PAYMENT_TRACK = 405,
        PAYMENT_TRACK_1 = 406,
        PAYMENT_TRACK_2 = 407,
        /// <summary>
        /// PAYMENT_TRACK_3 is 411, not 408, so track identifiers cannot be computed from
        /// PAYMENT_TRACK_1 by adding the track number.
        /// </summary>
        PAYMENT_TRACK_3 = 411,
        SERVICE_CODE = 413,
        COMBINED_READER_FALLBACK = 420,
        SAMSUNG_LOOP_PAY_DETECTED = 421,

        /// <summary>
        /// DUKPT key ID.
        /// </summary>
        DUKPT_Key1 = 470,
        /// <summary>
        /// DUKPT_Key1 through DUKPT_Key10 run 470 to 479, so slot n maps to 469 + n, e.g. slot 3 is
        /// 472.
        /// </summary>
        DUKPT_Key2 = 471,
        DUKPT_Key3 = 472,
        DUKPT_Key4 = 473,
        DUKPT_Key5 = 474,
        DUKPT_Key6 = 475,
        DUKPT_Key7 = 476,
        DUKPT_Key8 = 477,
        DUKPT_Key9 = 478,
        DUKPT_Key10 = 479,

        /// <summary>
        /// Variables used for creating CCV to be used by EmvCap Suspend Application List.
        /// </summary>
        CLESS_SET_SUSPEND_LIST = 602,
        CLESS_SET_UPDATE_LIST = 603,
        CLESS_SET_SUSPEND_TIMER = 604,
        CLESS_MAGSTRIPE_AID = 605,
        CLESS_MAGSTRIPE_DEVICE_TYPE = 606,

        //
        // E-Signature.
        //
        SIGNATURE_BLOCK_1 = 700,
        SIGNATURE_BLOCK_2 = 701,
        SIGNATURE_BLOCK_3 = 702,
        SIGNATURE_BLOCK_4 = 703,
        SIGNATURE_BLOCK_5 = 704,
        SIGNATURE_BLOCK_6 = 705,
        SIGNATURE_BLOCK_7 = 706,
        SIGNATURE_BLOCK_8 = 707,
        SIGNATURE_BLOCK_9 = 708,
        /// <summary>
        /// SIGNATURE_BLOCK_1 through SIGNATURE_BLOCK_10 run 700 to 709, one identifier per block,
        /// so block n maps to 699 + n, e.g. block 4 is 703.
        /// </summary>
        SIGNATURE_BLOCK_10 = 709,
        /// <summary>
        /// Maximum signature blocks the device, starting from 0.
        /// </summary>
        MAX_SIGNATURE_BLOCKS = 711,
        /// <summary>
        /// Number of signature blocks to be sent with request, start with 0.
        /// </summary>
        SIGNATURE_BLOCKS = 712,
        /// <summary>
        /// Number of signature bytes to include with every signature block.
        /// </summary>
        SIGNATURE_BYTES = 713,

        /// <summary>
        /// Key KCV
        /// </summary>
        KSN_KCV_Keys = 810,
    }
}
