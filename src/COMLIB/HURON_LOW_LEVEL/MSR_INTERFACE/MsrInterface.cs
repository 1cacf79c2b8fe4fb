using System.Windows.Forms;

namespace COMLIB.HURON_LOW_LEVEL.MSR_INTERFACE
{
    /// <summary>
    /// This is not a two-valued bool. Zero means unset, BOOL_TRUE is 1 and BOOL_FALSE is 2. Casting
    /// a C# bool or a 0/1 flag into this type therefore gives UNSET for false and TRUE for true,
    /// and FALSE is never produced.
    /// </summary>
    public enum ENUM_BOOL
    {
        BOOL_UNSET,
        BOOL_TRUE,
        BOOL_FALSE,
        /// <summary>
        /// The _MAX members here and in the other enums equal the count of the members before them.
        /// Code can use that count as a range check or an array length, so it must stay last.
        /// </summary>
        BOOL_MAX
    };

    /// <summary>
    /// UNSET is 0 in every enum here. A default-constructed reply struct therefore reads as never
    /// set until the other side fills it in.
    /// </summary>
    public enum ENUM_RESPONSE
    {
        RESPONSE_UNSET,                      // msr response when never set
        RESPONSE_OK,                         // msr response ok
        RESPONSE_NOT_OK,                     // msr response not ok
        RESPONSE_ERROR,                      // msr response error
        RESPONSE_MAX
    };

    public enum ENUM_STATE
    {
        STATE_UNSET,                      // msr state -- unset
        STATE_STARTUP,                    // msr state -- startup
        STATE_WARMUP,                     // msr state -- warmup
        STATE_IDLE,                       // msr state -- idle
        STATE_OFF,                        // msr state -- off
        STATE_MANUAL,                     // msr state -- manual
        STATE_FITTEST,                    // msr state -- fit test
        STATE_DATABASE,                   // msr state -- database
        STATE_LEGACY,                     // msr state -- legacy
        STATE_SHUTDOWN,                   // msr state -- shutdown
        STATE_REALTIME,                   // msr state -- real time mode
        STATE_DAILYCHECK,                 // msr state -- daily check mode
        STATE_MAX
    };
    /// <summary>
    /// The values are positional: fit test modes run from 1 to 15 (MODE_FT_REPEAT_TEST), and real
    /// time starts at MODE_RT_IDLE = 16. The daily check steps are listed in the order the comments
    /// describe. Inserting a mode shifts every value after it, so add new modes only before
    /// MODE_MAX.
    /// </summary>
    public enum ENUM_MODE
    {
        MODE_UNSET,                       // msr mode -- unset
        MODE_FT_IDLE,                     // fittest[status enum] -- pending
        MODE_FT_START_TEST,               // fittest[status enum] -- testing
        MODE_FT_START_EXERCISE,           // fittest[status enum] -- testing
        MODE_FT_AMB_PURGE,                // fittest status nm -- ambient purge
        MODE_FT_AMB_SAMPLE,               // fittest status enum -- ambient sample
        MODE_FT_MASK_PURGE,               // fittest status nm -- mask purge
        MODE_FT_MASK_SAMPLE,              // fittest status nm -- mask sample
        MODE_FT_FINISH_EXERCISE,          // fittest[status enum] -- testing
        MODE_FT_FINISH_TEST,              // fittest[status enum] -- pass/fail 
        MODE_FT_DONE1,                    // fittest[status enum] -- done
        MODE_FT_DONE2,                    // fittest[status enum] -- done
        MODE_FT_STOP_TEST,                // fittest[status enum] -- testing
        MODE_FT_PAUSE_TEST,               // fittest[status enum] -- pause test
        MODE_FT_RESUME_TEST,              // fittest[status enum] -- resume test
        MODE_FT_REPEAT_TEST,              // fittest[status enum] -- repeat test
        MODE_RT_IDLE,                     // realtime[status enum] -- idle
        MODE_RT_START_TEST,               // realtime[status enum] -- pending
        MODE_RT_AMB_PURGE,                // realtime status enum -- ambient purge
        MODE_RT_AMB_SAMPLE,               // realtime status enum -- ambient sample
        MODE_RT_MASK_PURGE,               // realtime status enum -- mask purge
        MODE_RT_MASK_SAMPLE,              // realtime status enum -- mask sample
        MODE_RT_DONE,                     // realtime[status enum] -- done
        MODE_RT_STOP_TEST,                // realtime[status enum] -- idle
        MODE_DC_IDLE,                     // daily check[status enum] -- idle
        MODE_DC_START_TEST,               // daily check[status enum] -- attach HEPA
        MODE_DC_STOP_TEST,                 // daily check[status enum] -- stop test
        MODE_DC_CONTINUE_TEST,                // daily check[status enum] -- continue test
        MODE_DC_HEPA_REMOVE_1,            // daily check[status enum] -- remove HEPA (after attach HEPA)
        MODE_DC_PARTICLE_AMB_PURGE,       // daily check[status enum] -- ambient particle purge
        MODE_DC_PARTICLE_AMB_SAMPLE,      // daily check[status enum] -- ambient particle sample
        MODE_DC_HEPA_ATTACH_1,            // daily check[status enum] -- attach HEPA
        MODE_DC_ZERO_MASK_PURGE,          // daily check[status enum] -- zero test mask purge
        MODE_DC_ZERO_MASK_SAMPLE,         // daily check[status enum] -- zero test mask sample
        MODE_DC_MAXFF_AMB_PURGE,          // daily check[status enum] -- MaxFF test ambient purge
        MODE_DC_MAXFF_AMB_SAMPLE,         // daily check[status enum] -- MaxFF ambient sample
        MODE_DC_MAXFF_MASK_PURGE,         // daily check[status enum] -- MaxFF test mask purge
        MODE_DC_MAXFF_MASK_SAMPLE,        // daily check[status enum] -- MaxFF test mask sample
        MODE_DC_HEPA_REMOVE_2,            // daily check[status enum] -- remove HEPA (after MaxFF)
        MODE_DC_VALVE_AMB_PURGE,          // daily check[status enum] -- valve check ambient purge
        MODE_DC_VALVE_AMB_SAMPLE,         // daily check[status enum] -- valve check ambient sample
        MODE_DC_VALVE_MASK_PURGE,         // daily check[status enum] -- valve check mask purge
        MODE_DC_VALVE_MASK_SAMPLE,        // daily check[status enum] -- valve check mask sample
        /// <summary>
        /// The two classifier steps come after MODE_DC_DONE2 even though they belong to the daily
        /// check run. Their values must not be moved next to the other particle steps, or the later
        /// numbers shift.
        /// </summary>
        MODE_DC_DONE1,                    // daily check[status enum] -- DC done 1
        MODE_DC_DONE2,                    // daily check[status enum] -- DC done 2
        MODE_DC_CLASSIFIER_AMB_PURGE_A,   // daily check[status enum] -- DC classifier ambient purge (0.2um)
        MODE_DC_CLASSIFIER_AMB_SAMPLE_A,  // daily check[status enum] -- DC classifier ambient sample (0.2um)
        MODE_DC_CLASSIFIER_AMB_PURGE_B,   // daily check[status enum] -- DC classifier ambient purge (1.0um)
        MODE_DC_CLASSIFIER_AMB_SAMPLE_B,  // daily check[status enum] -- DC classifier ambient sample (1.0um)
        MODE_MAX
    };

    /// <summary>
    /// Setpoint numbers are positional and travel as integers. Insert new members only directly
    /// before SETPOINT_MAX, or every later value moves.
    /// </summary>
    public enum ENUM_SETPOINT
    {
        SETPOINT_UNSET,                      // msr setpoint when never set or get
        SETPOINT_REGFLUSH,                   // setpoint for DWIR reg flush
        SETPOINT_CPC_PUMP_V,                 // setpoint for CPC pump voltage
        SETPOINT_DMA_PUMP_V,                 // setpoint for DMA pump voltage
        SETPOINT_DELTA_T,                    // setpoint for Temperature limit
        SETPOINT_BACKGROUND_V,
        SETPOINT_DMA_V,
        /// <summary>
        /// The unused placeholders keep the positions of every later setpoint. Removing them would
        /// shift SETPOINT_MASK_ID and everything after it down by two.
        /// </summary>
        SETPOINT_UNUSED_1,                   // setpoint unused
        SETPOINT_UNUSED_2,                         // setpoint unused
        SETPOINT_MASK_ID,                    // setpoint which mask user chose for testing
        SETPOINT_PROTOCOL_ID,                // setpoint which protocol chose for testing
        SETPOINT_PEOPLE_ID,                  // setpoint which person user chose for testing
        SETPOINT_FITTEST_ID,                 // setpoint which fitttest entry is changing
        SETPOINT_VALVE,                      // setpoint to put valve in manual position
        SETPOINT_HV_EN,                      // setpoint to enable HV
        SETPOINT_CPC_PUMP_EN,                // setpoint to enable CPC pump
        SETPOINT_DMA_PUMP_EN,                // setpoint to enable DMA pump
        SETPOINT_TEMP_EN,
        SETPOINT_CALEQN_A,
        SETPOINT_CALEQN_B,
        SETPOINT_LOW_ALCOHOL_RATIO,
        SETPOINT_DMA_EN,                     // enable/disable DMA
        SETPOINT_LOCK,                       // enable/disable gui operator input
        // Daily Check
        SETPOINT_DC_VALVECHECK_EN,           // daily check[setpoint enum] -- manually turn on valve check during DailyCheck
        SETPOINT_DC_PARTICLE_LIMIT,          // daily check[setpoint enum] -- total concentration particle limit
        SETPOINT_DC_ZERO_LIMIT,              // daily check[setpoint enum] -- zero limit
        SETPOINT_DC_MAXFF_LIMIT,             // daily check[setpoint enum] -- MaxFF test fit factor limit
        SETPOINT_DC_MINFF_LOWLIMIT,          // daily check[setpoint enum] -- MinFF test fit factor limit low bound
        SETPOINT_DC_MINFF_HIGHLIMIT,         // daily check[setpoint enum] -- MinFF test fit factor limit high bound
        SETPOINT_OPERATOR,                   // setpoint to enable operator input
        SETPOINT_MASKSIZE,                   // setpoint to select the mask size for airflow experiment
        SETPOINT_PURGE_PRETIME,              // setpoint for the Purge Pretime[sec] for Ambient and Mask Purge 
        SETPOINT_SYSTEM_PCA,                 // setpoint for the PCA value
        SETPOINT_SYSTEM_BEEP,                // setpoint for the sound beep when test cycle completes, etc
        SETPOINT_DC_CLASSIFIER_LIMIT,        // daily check[setpoint enum] -- classifier particle limit
        SETPOINT_FT_OVERALL_FF_UNACHIEVABLE_EN,// fittest[setpoint enum] -- enable/disable the "Maximum Possible Fit Factor" 
        SETPOINT_SYSTEM_GUI_ACTIVE,          // setpoint to indicate the GUI is active (for NDIS to check)
        SETPOINT_FT_DUEDATE,                // setpoint to indicate Fittest Person File due date status
        /// <summary>
        /// SETPOINT_MAX is not the last member. SETPOINT_SYSTEM_LED comes after it and takes the
        /// value SETPOINT_MAX + 1, so a loop or array bounded by SETPOINT_MAX never includes the
        /// LED setpoint.
        /// </summary>
        SETPOINT_MAX,
        SETPOINT_SYSTEM_LED,                 // setpoint for the LED
    };

    ////////////////////////////////////////////////
    // ENUM_SYS_ID indicates the systems that the GUI can exchange MSR related information
    //
    //	SYS_UNSET -- ENUM_SYS_ID unset
    //	SYS_GUI -- ENUM_SYS_ID GUI
    //	SYS_NDIS -- ENUM_SYS_ID NDIS
    //	SYS_FIT -- ENUM_SYS_ID dispatch request to FIT
    //	SYS_MAX -- ENUM_SYS_ID max
    //
    ////////////////////////////////////////////////
    public enum ENUM_SYS_ID
    {
        SYS_UNSET,
        SYS_GUI,
        SYS_NDIS,
        SYS_FIT,
        SYS_MAX,
    };

    /// <summary>
    /// Fields are laid out in declaration order and each enum is sent as a 4-byte integer, so this
    /// struct is 16 bytes. Reordering or retyping a field changes the layout the other side reads.
    /// </summary>
    public struct STRUCT_MSR_MODE
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_RESPONSE response;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_STATE state;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_MODE mode;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_BOOL updated;
    };

    /// <summary>
    /// The value field's layout is defined by its own type, and its size adds to the 8 bytes of the
    /// two enum fields ahead of it.
    /// </summary>
    public struct STRUCT_MSR_SETPOINT
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_RESPONSE response;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_SETPOINT setpoint;
        public STRUCT_MSR_SETPOINT_VALUE value;
    };

    /// <summary>
    /// A setpoint is one 4-byte number: voltages are read as the float, ids and flags as the
    /// integer. Both fields share the same 4 bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct STRUCT_MSR_SETPOINT_VALUE
    {
        [System.Runtime.InteropServices.FieldOffset(0)]
        public float value_float;
        [System.Runtime.InteropServices.FieldOffset(0)]
        public System.Int32 value_int;
    };

    /// <summary>
    /// Statuses are grouped by the comments, but the numeric order is not grouped. Fit test and
    /// daily check statuses occur in several separate runs, so a test such as "status between X and
    /// Y" does not select one mode's statuses. Add new members only before STATUS_MAX.
    /// </summary>
    public enum ENUM_STATUS
    {
        STATUS_UNSET,                     // msr status[status enum] -- unset
        STATUS_FT_IDLE,                   // fittest[status enum] -- idle
        STATUS_FT_PENDING,                // fittest[status enum] -- pending
        STATUS_FT_TESTING,                // fittest[status enum] -- testing
        STATUS_FT_PASS,                   // fittest[status enum] -- pass
        STATUS_FT_FAIL,                   // fittest[status enum] -- fail
        STATUS_FT_NONE,                   // fittest[status enum] -- none
        STATUS_FT_DONE,                   // fittest[status enum] -- pass/fail complete, start animation
        STATUS_MN_VALVE_AMBIENT,          // manual[status enum] -- valve ambient
        STATUS_MN_VALVE_MASK,             // manual[status enum] -- valve mask
        STATUS_HV_ENABLE,                 // manual[status enum] -- hv enable
        STATUS_HV_DISABLE,                // manual[status enum] -- hv disable
        STATUS_MN_CPC_PUMP_ENABLE,        // manual[status enum] -- cpc pump enable
        STATUS_MN_CPC_PUMP_DISABLE,       // manual[status enum] -- cpc pump disable
        STATUS_MN_DMA_PUMP_ENABLE,        // manual[status enum] -- dma pump enable
        STATUS_MN_DMA_PUMP_DISABLE,       // manual[status enum] -- dma pump disable
        STATUS_MN_TEMP_ENABLE,            // manual[status enum] -- temperature device enable
        STATUS_MN_TEMP_DISABLE,           // manual[status enum] -- temperature device disable
        STATUS_DMA_ENABLE,                // manual[status enum] -- enable DMA
        STATUS_DMA_DISABLE,               // manual[status enum] -- disable DMA
        STATUS_SYS_LOCK_UNLOCK,           // System[status enum] -- GUI - lock unlock
        STATUS_SYS_LOCK_REMOTE,           // System[status enum] -- NDIS - lock remote
        STATUS_SYS_LOCK_LOCAL,            // System[status enum] -- GUI - lock local
        // Daily Check
        STATUS_DC_IDLE,                 // daily check[status enum] -- idle
        STATUS_DC_TESTING,              // daily check[status enum] -- testing
        STATUS_DC_ATTACH_HEPA,          // daily check[status enum] -- attach HEPA
        STATUS_DC_REMOVE_HEPA,          // daily check[status enum] -- remove HEPA
        STATUS_DC_DONE,                 // daily check[status enum] -- testing complete
        STATUS_DC_VALVECHECK_ENABLE,    // daily check[status enum] -- valvecheck enable
        STATUS_DC_VALVECHECK_DISABLE,   // daily check[status enum] -- valvecheck disable
        // Testing Status in Fittest Exercise
        STATUS_FT_AMBIENT_PURGE,          // fittest status nm -- ambient purge
        STATUS_FT_AMBIENT_SAMPLE,         // fittest status enum -- ambient sample
        STATUS_FT_MASK_PURGE,             // fittest status nm -- mask purge
        STATUS_FT_MASK_SAMPLE,            // fittest status nm -- mask sample
        STATUS_FT_EXCLUDE,                // fittest[status enum] -- exclude
        // Testing Status at Real Time Mode
        STATUS_RT_IDLE,                   // realtime[status enum] -- idle
        STATUS_RT_AMBIENT_PURGE,          // realtime status nm -- ambient purge
        STATUS_RT_AMBIENT_SAMPLE,         // realtime status enum -- ambient sample
        STATUS_RT_MASK_PURGE,             // realtime status nm -- mask purge
        STATUS_RT_MASK_SAMPLE,            // realtime status nm -- mask sample
        STATUS_DC_PARTICLE_AMB_PURGE,       // daily check status -- ambient particle purge
        STATUS_DC_PARTICLE_AMB_SAMPLE,      // daily check status -- ambient particle sample
        STATUS_DC_ZERO_MASK_PURGE,          // daily check status -- mask purge, no hepa
        STATUS_DC_ZERO_MASK_SAMPLE,         // daily check status -- mask sample, no hepa,
        STATUS_DC_MAXFF_AMB_PURGE,          // daily check status -- MaxFF ambient purge
        STATUS_DC_MAXFF_AMB_SAMPLE,         // daily check status -- MaxFF ambient sample
        STATUS_DC_MAXFF_MASK_PURGE,         // daily check status -- MaxFF mask purge, with hepa
        STATUS_DC_MAXFF_MASK_SAMPLE,        // daily check status -- MaxFF mask sample, with hepa
        STATUS_DC_VALVE_AMB_PURGE,          // daily check status -- valve check amb purge
        STATUS_DC_VALVE_AMB_SAMPLE,         // daily check status -- valve check amb sample
        STATUS_DC_VALVE_MASK_PURGE,         // daily check status -- valvecheck mask purge
        STATUS_DC_VALVE_MASK_SAMPLE,        // daily check status -- valvecheck mask sample
        STATUS_DC_CLASSIFIER_AMB_PURGE_A,   // daily check status -- classifier ambient purge (0.2um)
        STATUS_DC_CLASSIFIER_AMB_SAMPLE_A,  // daily check status -- classifier ambient sample (0.2um)
        STATUS_DC_CLASSIFIER_AMB_PURGE_B,   // daily check status -- classifier ambient purge (1.0um)
        STATUS_DC_CLASSIFIER_AMB_SAMPLE_B,  // daily check status -- classifier ambient sample (1.0um)
        /// <summary>
        /// The saving and error statuses come after all sampling statuses. Code that keys on a
        /// value range must list them separately.
        /// </summary>
        STATUS_DC_SAVING,                   // daily check[status enum] -- result saving complete
        STATUS_FT_SAVING,                   // fittest[status enum] -- result saving complete
        STATUS_FT_ERROR_EXERCISE_FAIL,      // fittest[status enum] -- exercise has finish without completion
        STATUS_FT_ERROR_LOW_PARTICLE,       // fittest[status enum] -- exercise ended due to low particle count
        STATUS_FT_ERROR_OVERALL_FF_UNACHIEVABLE, // fittest[status enum] -- not enough exercises done to achieve "Maximum Possible Fit Factor"
        STATUS_FT_OVERALL_FF_UNACHIEVABLE_ENABLE,// fittest[status enum] -- "Maximum Possible Fit Factor" calculation enabled
        STATUS_FT_OVERALL_FF_UNACHIEVABLE_DISABLE,// fittest[status enum] -- "Maximum Possible Fit Factor" calculation disabled
        STATUS_MAX
    };

    public struct STRUCT_MSR_SETPOINT_STR
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_RESPONSE response;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_SETPOINT setpoint;
        /// <summary>
        /// ByValTStr embeds a fixed 32-character buffer in the struct rather than a pointer. The
        /// marshaller reserves one slot for the terminator, so at most 31 characters cross over and
        /// longer text is cut off. Changing SizeConst changes the struct size on both sides.
        /// </summary>
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 32)]
        public string value_str;
    };

    /// <summary>
    /// This is the same as STRUCT_MSR_MODE without the mode field, which makes it 12 bytes.
    /// </summary>
    public struct STRUCT_MSR_STATE
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_RESPONSE response;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_STATE state;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_BOOL updated;
    };

    /// <summary>
    /// This reply has only two 4-byte fields, 8 bytes in all. updated uses ENUM_BOOL, so zero means
    /// unset rather than false.
    /// </summary>
    public struct STRUCT_MSR_UPDATE
    {
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_RESPONSE response;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public ENUM_BOOL updated;
    };
}
namespace COMLIB.OS_UTILITIES
{
    /// <summary>
    /// Unlike the MSR enums, there is no unset member here. The default value 0 is
    /// ROOT_NV1FLASH_DIRECTORY, so an uninitialised field selects that folder. ENUM_DIR_MAX equals
    /// 12, the number of folder kinds.
    /// </summary>
    public enum ENUM_DIR_PATH
    {
        ROOT_NV1FLASH_DIRECTORY,
        CONFIG_DIRECTORY,
        PRODUCT_DIRECTORY,
        LANGUAGE_DIRECTORY,
        BIN_DIRECTORY,
        ROOT_NV5FLASH_DIRECTORY,
        LOG_DIRECTORY,
        DATA_DIRECTORY,
        UPDATE_NXP_DIRECTORY,
        UPDATE_NIOS_DIRECTORY,
        UPDATE_CE_DIRECTORY,
        FLASH_DRIVE_ROOT_FOLDER,
        ENUM_DIR_MAX,
    }
}
namespace COMLIB.AUDIT_TRAIL_SYSTEM
{
    /// <summary>
    /// The default value 0 is NTEP_PRODUCT, so an unassigned event kind is logged as that kind
    /// rather than as an error.
    /// </summary>
    public enum ENUM_AUDIT_TRAIL_EVENT
    {
        NTEP_PRODUCT,
        NTEP_CONFIG,
        PRODUCT,
        CONFIG,
        ERROR,
    }
    /// <summary>
    /// The default value 0 is ADD, so an action that was never set is recorded as an add.
    /// </summary>
    public enum ENUM_AUDIT_TRAIL_EVENT_ACTION
    {
        ADD,
        DELETE,
        MODIFY,
        LOGGED,
    }
}
