/*
 * Stand-in for asdtst.dll, the timestamp token library. Requests go to an RFC 3161 server over
 * HTTP(S) with Debian's libcurl (Basic user from ASDTSTSetUser, proxy from ASDTSTSetProxy) and
 * OpenSSL builds the TimeStampReq and checks the reply. The licence calls stand in for a licence
 * service that can't be had: they hold no licence and always refuse.
 */
#include <curl/curl.h>
#include <openssl/objects.h>
#include <openssl/rand.h>
#include <openssl/ts.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#include "asdtst_stub.h"

/* Struct layouts of src/Interop (CharSet.Auto strings are single-byte under Mono). */
typedef struct {
    int use_dialog;
    char user[256];
    char password[257];
} ASDTSTUser;

typedef struct {
    int use_proxy_dialog;
    char domain[256];
    char user[256];
    char password[257];
} ASDTSTProxyUser;

typedef struct {
    int type;
    char address[128];
    ASDTSTProxyUser proxy_user;
} ASDTSTProxy;

typedef struct {
    char address[256];
    uint32_t comm_timeout;
    uint64_t proxy_dialog_parent;
} ASDTSTCommParams;

typedef struct {
    char hashAlgorithmOid[128];
    unsigned char hashedMessage[128];
    uint32_t hashedMessageLen;
} ASDTSTHashEx;

typedef struct {
    ASDTSTHashEx hash;
    char reqPolicyOid[128];
    int certReq;
    int nonceReq;
} ASDTSTTimeStampRequestEx;

typedef struct {
    void *buf;
    uint32_t buf_len;
} ASDTSTTimeStampToken;

typedef struct {
    ASDTSTTimeStampToken token;
    uint32_t status;
    uint32_t fail_info;
    char statusString[79];
} ASDTSTTimeStampResponse;

static ASDTSTUser s_user;
static ASDTSTProxy s_proxy;
static int s_last_comm_error = ASM_OK;

int ASDTSTSetUser(const ASDTSTUser *user)
{
    if (!user)
        return ASDTST_E_INVALID_POINTER;
    s_user = *user;
    return ASDTST_RESULT_SUCCESS;
}

int ASDTSTSetProxy(const ASDTSTProxy *proxy)
{
    if (!proxy)
        return ASDTST_E_INVALID_POINTER;
    if (proxy->type != PROXY_NO && proxy->type != PROXY_CUSTOM)
        return ASDTST_E_INVALID_PROXY_TYPE;
    s_proxy = *proxy;
    return ASDTST_RESULT_SUCCESS;
}

int ASDTSTGetLastCommError(void)
{
    return s_last_comm_error;
}

int ASDTSTLoadLicenseFile(const char *path, const unsigned char *password, int length, void **handle)
{
    (void)path;
    (void)password;
    (void)length;
    if (handle)
        *handle = NULL;
    return ASDTST_E_LICENSE_INVALID_LICENSE;
}

void ASDTSTFreeLicenseFile(void *handle)
{
    (void)handle;
}

int ASDTSTCreateTimeStampTokenEx(void *license, ASDTSTCommParams *comm,
                                 ASDTSTTimeStampRequestEx *request,
                                 ASDTSTTimeStampResponse *response)
{
    (void)license;
    (void)comm;
    (void)request;
    (void)response;
    s_last_comm_error = ASM_OK;
    return ASDTST_E_INVALID_LICENSE_HANDLE;
}

typedef struct {
    unsigned char *data;
    size_t len;
} body;

static size_t collect(char *ptr, size_t size, size_t n, void *userdata)
{
    body *b = userdata;
    unsigned char *p = realloc(b->data, b->len + size * n);
    if (!p)
        return 0;
    memcpy(p + b->len, ptr, size * n);
    b->data = p;
    b->len += size * n;
    return size * n;
}

static int comm_error_of(CURLcode rc)
{
    switch (rc) {
    case CURLE_COULDNT_CONNECT:
        return ASM_ERR_CONNECTION_REFUSED;
    case CURLE_OPERATION_TIMEDOUT:
        return ASM_ERR_TIME_EXCEEDED;
    case CURLE_COULDNT_RESOLVE_HOST:
    case CURLE_COULDNT_RESOLVE_PROXY:
        return ASM_ERR_NAME_RESOLUTION;
    default:
        return ASM_OK;
    }
}

/* The DER TimeStampReq, with the nonce it carries (NULL when none). */
static unsigned char *build_request(const char *oid, const unsigned char *digest, unsigned len,
                                    int cert_req, ASN1_INTEGER **nonce, int *der_len)
{
    unsigned char *der = NULL;
    TS_REQ *req = TS_REQ_new();
    TS_MSG_IMPRINT *imprint = TS_MSG_IMPRINT_new();
    X509_ALGOR *alg = X509_ALGOR_new();
    ASN1_OBJECT *obj = OBJ_txt2obj(oid, 0);
    if (!req || !imprint || !alg || !obj || !TS_REQ_set_version(req, 1)
        || !X509_ALGOR_set0(alg, obj, V_ASN1_NULL, NULL) || !TS_MSG_IMPRINT_set_algo(imprint, alg)
        || !TS_MSG_IMPRINT_set_msg(imprint, (unsigned char *)digest, (int)len)
        || !TS_REQ_set_msg_imprint(req, imprint) || !TS_REQ_set_cert_req(req, cert_req ? 1 : 0))
        goto done;
    if (nonce) {
        unsigned char rnd[8];
        BIGNUM *bn = NULL;
        if (RAND_bytes(rnd, sizeof rnd) != 1 || !(bn = BN_bin2bn(rnd, sizeof rnd, NULL))
            || !(*nonce = BN_to_ASN1_INTEGER(bn, NULL)) || !TS_REQ_set_nonce(req, *nonce)) {
            BN_free(bn);
            goto done;
        }
        BN_free(bn);
    }
    *der_len = i2d_TS_REQ(req, &der);
    if (*der_len <= 0)
        der = NULL;
done:
    X509_ALGOR_free(alg);
    TS_MSG_IMPRINT_free(imprint);
    TS_REQ_free(req);
    return der;
}

/* Checks a TimeStampResp against what was asked and takes its token's DER. */
static int read_response(const body *b, const char *oid, const unsigned char *digest, unsigned len,
                         const ASN1_INTEGER *nonce, unsigned char **token, size_t *token_len)
{
    const unsigned char *p = b->data;
    TS_RESP *resp = d2i_TS_RESP(NULL, &p, (long)b->len);
    if (!resp)
        return ASDTST_E_P10_NO_STATUS;
    int rc = ASDTST_E_P10_FAILIURE;
    long status = ASN1_INTEGER_get(TS_STATUS_INFO_get0_status(TS_RESP_get_status_info(resp)));
    if (status != 0 && status != 1)
        goto done;
    rc = ASDTST_E_P10_NO_MESSAGE_DIGEST;
    PKCS7 *p7 = TS_RESP_get_token(resp);
    TS_TST_INFO *info = TS_RESP_get_tst_info(resp);
    if (!p7 || !info)
        goto done;
    rc = ASDTST_E_INVALID_TS;
    TS_MSG_IMPRINT *imprint = TS_TST_INFO_get_msg_imprint(info);
    ASN1_OCTET_STRING *msg = TS_MSG_IMPRINT_get_msg(imprint);
    char got_oid[128];
    OBJ_obj2txt(got_oid, sizeof got_oid, TS_MSG_IMPRINT_get_algo(imprint)->algorithm, 1);
    if (strcmp(got_oid, oid) != 0 || ASN1_STRING_length(msg) != (int)len
        || memcmp(ASN1_STRING_get0_data(msg), digest, len) != 0)
        goto done;
    const ASN1_INTEGER *got_nonce = TS_TST_INFO_get_nonce(info);
    if (nonce && (!got_nonce || ASN1_INTEGER_cmp(nonce, got_nonce) != 0))
        goto done;
    unsigned char *der = NULL;
    int n = i2d_PKCS7(p7, &der);
    if (n <= 0)
        goto done;
    *token = malloc((size_t)n);
    if (!*token) {
        OPENSSL_free(der);
        rc = ASDTST_E_OUT_OF_MEMORY;
        goto done;
    }
    memcpy(*token, der, (size_t)n);
    *token_len = (size_t)n;
    OPENSSL_free(der);
    rc = ASDTST_RESULT_SUCCESS;
done:
    TS_RESP_free(resp);
    return rc;
}

int asdtst_request_token(const char *address, unsigned timeout, int proxy_type,
                         const char *proxy_address, const char *proxy_user,
                         const char *proxy_password, const char *oid,
                         const unsigned char *digest, unsigned digest_len, int cert_req,
                         int nonce_req, unsigned char **token, size_t *token_len)
{
    s_last_comm_error = ASM_OK;
    if (strncasecmp(address, "http://", 7) != 0 && strncasecmp(address, "https://", 8) != 0)
        return ASDTST_E_INVALID_ADDRESS;
    if (proxy_type != PROXY_NO && proxy_type != PROXY_CUSTOM)
        return ASDTST_E_INVALID_PROXY_TYPE;

    ASN1_INTEGER *nonce = NULL;
    int der_len = 0;
    unsigned char *der = build_request(oid, digest, digest_len, cert_req,
                                       nonce_req ? &nonce : NULL, &der_len);
    if (!der) {
        ASN1_INTEGER_free(nonce);
        return ASDTST_E_INVALID_ARG;
    }

    int rc = ASDTST_E_SERVER_UNEXPECTED;
    body b = {NULL, 0};
    CURL *curl = curl_easy_init();
    struct curl_slist *headers = curl_slist_append(NULL, "Content-Type: application/timestamp-query");
    if (curl && headers) {
        curl_easy_setopt(curl, CURLOPT_URL, address);
        curl_easy_setopt(curl, CURLOPT_HTTPHEADER, headers);
        curl_easy_setopt(curl, CURLOPT_POSTFIELDS, der);
        curl_easy_setopt(curl, CURLOPT_POSTFIELDSIZE, (long)der_len);
        curl_easy_setopt(curl, CURLOPT_HTTPAUTH, CURLAUTH_BASIC);
        curl_easy_setopt(curl, CURLOPT_USERNAME, s_user.user);
        curl_easy_setopt(curl, CURLOPT_PASSWORD, s_user.password);
        curl_easy_setopt(curl, CURLOPT_TIMEOUT, (long)timeout);
        curl_easy_setopt(curl, CURLOPT_WRITEFUNCTION, collect);
        curl_easy_setopt(curl, CURLOPT_WRITEDATA, &b);
        curl_easy_setopt(curl, CURLOPT_PROXY, proxy_type == PROXY_CUSTOM ? proxy_address : "");
        if (proxy_type == PROXY_CUSTOM && proxy_user && *proxy_user) {
            curl_easy_setopt(curl, CURLOPT_PROXYUSERNAME, proxy_user);
            curl_easy_setopt(curl, CURLOPT_PROXYPASSWORD, proxy_password ? proxy_password : "");
        }
        CURLcode cc = curl_easy_perform(curl);
        long http = 0;
        curl_easy_getinfo(curl, CURLINFO_RESPONSE_CODE, &http);
        if (cc != CURLE_OK)
            s_last_comm_error = comm_error_of(cc);
        else if (http == 401)
            rc = ASDTST_E_SERVER_AUTH;
        else if (http == 407)
            rc = ASDTST_E_SERVER_PROXY_AUTH;
        else if (http != 200)
            rc = ASDTST_E_SERVER_BAD_STATUS;
        else
            rc = read_response(&b, oid, digest, digest_len, nonce, token, token_len);
    }
    curl_slist_free_all(headers);
    curl_easy_cleanup(curl);
    free(b.data);
    OPENSSL_free(der);
    ASN1_INTEGER_free(nonce);
    return rc;
}

int ASDTSTHTTP3161CreateTimeStampToken(ASDTSTCommParams *comm, ASDTSTTimeStampRequestEx *request,
                                       ASDTSTTimeStampResponse *response)
{
    if (!comm || !request || !response)
        return ASDTST_E_INVALID_POINTER;
    if (request->hash.hashedMessageLen > sizeof request->hash.hashedMessage)
        return ASDTST_E_INVALID_ARG;
    unsigned char *token = NULL;
    size_t len = 0;
    int rc = asdtst_request_token(comm->address, comm->comm_timeout, s_proxy.type, s_proxy.address,
                                  s_proxy.proxy_user.user, s_proxy.proxy_user.password,
                                  request->hash.hashAlgorithmOid, request->hash.hashedMessage,
                                  request->hash.hashedMessageLen, request->certReq,
                                  request->nonceReq, &token, &len);
    if (rc != ASDTST_RESULT_SUCCESS)
        return rc;
    if (!response->token.buf || response->token.buf_len < len)
        rc = ASDTST_E_NOT_ENOUGH_BUF;
    else
        memcpy(response->token.buf, token, len);
    response->token.buf_len = (uint32_t)len;
    free(token);
    return rc;
}
