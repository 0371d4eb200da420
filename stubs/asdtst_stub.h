/*
 * Stand-in support header: the result codes that the stand-ins for asdtst.dll and
 * asdtstpdflibw.dll return, with the values of the program's C# constants (AsdtstResult, AsmError
 * in src/Interop), and the request function that the asdtst stand-in shares with the PDF one.
 */
#ifndef ASDTST_STUB_H
#define ASDTST_STUB_H

#include <stddef.h>

#define ASDTST_RESULT_SUCCESS 1
#define ASDTST_E_INVALID_ARG 1012
#define ASDTST_E_NOT_ENOUGH_BUF 1013
#define ASDTST_E_OUT_OF_MEMORY 1016
#define ASDTST_E_INVALID_POINTER 1017
#define ASDTST_E_CAN_NOT_OPEN_FILE 1101
#define ASDTST_E_FILE_READ 1102
#define ASDTST_E_INVALID_ADDRESS 1211
#define ASDTST_E_SERVER_AUTH 1214
#define ASDTST_E_INVALID_LICENSE_HANDLE 1301
#define ASDTST_E_LICENSE_INVALID_LICENSE 1305
#define ASDTST_E_P10_NO_STATUS 2002
#define ASDTST_E_P10_FAILIURE 2003
#define ASDTST_E_P10_NO_MESSAGE_DIGEST 2004
#define ASDTST_E_INVALID_TS 2101
#define ASDTST_E_PDF_NO_TIMESTAMP_FOUND 3006
#define ASDTST_E_INVALID_PDF_DOC_HANDLE 3060
#define ASDTST_E_PDF_OUTPUT_FILE_ALREADY_EXISTS 3052
#define ASDTST_E_PDF_NOT_SUPPORT_SECURITY 3450
#define ASDTST_E_PDF_USER_PASSWORD 3453
#define ASDTST_E_PDF_OWNER_PASSWORD 3454
#define ASDTST_E_SERVER_UNEXPECTED 4001
#define ASDTST_E_SERVER_PROXY_AUTH 4002
#define ASDTST_E_SERVER_BAD_STATUS 4004

/* Codes that ErrorMessage's table holds as bare numbers. */
#define ASDTST_E_INVALID_TIMEZONE_ID 3100
#define ASDTST_E_INVALID_IMPRINT_TYPE 3104
#define ASDTST_E_INVALID_TRANSPARENCY 3105
#define ASDTST_E_INVALID_ORIGIN 3106
#define ASDTST_E_INVALID_UNIT 3107
#define ASDTST_E_INVALID_DATE_FORMAT 3108
#define ASDTST_E_INVALID_TIME_FORMAT 3109
#define ASDTST_E_INVALID_LINKABLE 3110
#define ASDTST_E_INVALID_PROXY_TYPE 3111
#define ASDTST_E_PAGE_NOT_FOUND 3131
#define ASDTST_E_POSITION_OFF_PAGE 3132
#define ASDTST_E_INVALID_PDF 3400

#define ASM_OK 0
#define ASM_ERR_TIME_EXCEEDED 10
#define ASM_ERR_NAME_RESOLUTION 11
#define ASM_ERR_CONNECTION_REFUSED 12

#define PROXY_NO 0
#define PROXY_CUSTOM 2

#ifdef __cplusplus
extern "C" {
#endif

/* Asks address for an RFC 3161 token over digest, with the Basic user that ASDTSTSetUser kept and
 * the proxy given (proxy_type PROXY_NO or PROXY_CUSTOM). On success *token is malloc'd DER of the
 * token's ContentInfo. Sets the value ASDTSTGetLastCommError returns. */
int asdtst_request_token(const char *address, unsigned timeout, int proxy_type,
                         const char *proxy_address, const char *proxy_user,
                         const char *proxy_password, const char *oid,
                         const unsigned char *digest, unsigned digest_len, int cert_req,
                         int nonce_req, unsigned char **token, size_t *token_len);

#ifdef __cplusplus
}
#endif

#endif
